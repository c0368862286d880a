using UnityEngine;

public class CollectingApplesTask : CollectingTask
{
    /// <summary>
    /// Task number 7, 90 duration units, yields 5 apples.
    /// </summary>
    public CollectingApplesTask(Main.Player player, People people) : base(player, people, 7, 90, "collecting apples", Inventory.CollectableItems.Apples, 5)
    {
    }
}
