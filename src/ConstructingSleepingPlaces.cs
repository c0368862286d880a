using UnityEngine;

/// <summary>
/// Sleeping places build: 240 seconds, tile type 16, build type 0.
/// </summary>
public class ConstructingSleepingPlaces : ConstructingTask
{
	public ConstructingSleepingPlaces(Main.Player player, People people) : base(player, people, 13, 240, "constructing", 16, 0)
	{
	}
}
