using UnityEngine;

public class ConstructingTaskWater : ConstructingTask
{
    /// <summary>
    /// Task number 9, 420 duration units, construction variant 1, argument 16.
    /// </summary>
    public ConstructingTaskWater(Main.Player player, People people) : base(player, people, 9, 420, "constructing", 16, 1)
    {
    }
 
}
