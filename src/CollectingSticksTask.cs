using UnityEngine;

public class CollectingSticksTask : CollectingTask
{
    /// <summary>
    /// Task number 1, 30 duration units, yields 2 sticks.
    /// </summary>
    public CollectingSticksTask(Main.Player player, People people) : base(player, people, 1, 30, "collecting sticks", Inventory.CollectableItems.Sticks, 2)
    {

    }
}
