using UnityEngine;

public class ConstructingTaskNormal : ConstructingTask
{
    /// <summary>
    /// Task number 3, 180 duration units, construction site tile, build type 0.
    /// </summary>
    public ConstructingTaskNormal(Main.Player player, People people) : base(player, people, 3, 180, "constructing", (int)Main.TileType.ConstructionSite, 0)
    {
    }

}
