using UnityEngine;

/// <summary>
/// Sleeping places build: 240 seconds, construction site tile, build type 0.
/// </summary>
public class ConstructingSleepingPlaces : ConstructingTask
{
	public ConstructingSleepingPlaces(Main.Player player, People people) : base(player, people, 13, 240, "constructing", (int)Main.TileType.ConstructionSite, 0)
	{
	}
}
