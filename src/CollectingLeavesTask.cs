using UnityEngine;

public class CollectingLeavesTask : CollectingTask
{
    /// <summary>
    /// Task number 5, 90 duration units, yields 2 leaves.
    /// </summary>
    public CollectingLeavesTask(Main.Player player, People people) : base(player, people, 5, 90, "collecting leaves", Inventory.CollectableItems.Leaves, 2)
    {
    }
}
