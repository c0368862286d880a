using UnityEngine;

public class CollectingMushroomsTask : CollectingTask
{
    /// <summary>
    /// Task number 6, 50 duration units, yields 3 mushrooms.
    /// </summary>
    public CollectingMushroomsTask(Main.Player player, People people) : base(player, people, 6, 50, "collecting mushrooms", Inventory.CollectableItems.Mushrooms, 3)
    {
    }
}
