using UnityEngine;

public class ConstructingTaskWater : ConstructingTask
{
    /// <summary>
    /// Task number 9, 420 duration units, construction site tile, build type 1.
    /// </summary>
    public ConstructingTaskWater(Main.Player player, People people) : base(player, people, 9, 420, "constructing", (int)Main.TileType.ConstructionSite, 1)
    {
    }
 
}
