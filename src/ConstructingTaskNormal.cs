using UnityEngine;

public class ConstructingTaskNormal : ConstructingTask
{
    /// <summary>
    /// Task number 3, 180 duration units, construction variant 0, argument 16.
    /// </summary>
    public ConstructingTaskNormal(Main.Player player, People people) : base(player, people, 3, 180, "constructing", 16, 0)
    {
    }

}
