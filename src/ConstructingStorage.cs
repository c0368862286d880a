using UnityEngine;

/// <summary>
/// Storage build: 180 seconds, construction site tile, build type 0.
/// </summary>
public class ConstructingStorage : ConstructingTask
{
	public ConstructingStorage(Main.Player player, People people) : base(player, people, 12, 180, "constructing", (int)Main.TileType.ConstructionSite, 0)
	{
	}
}
