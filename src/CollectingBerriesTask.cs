using UnityEngine;

public class CollectingBerriesTask : CollectingTask
{
    /// <summary>
    /// Task number 2, 45 duration units, yields 3 berries.
    /// </summary>
    public CollectingBerriesTask(Main.Player player, People people) : base(player, people, 2, 45, "collecting berries", Inventory.CollectableItems.Berries, 3)
    {

    }

}
