/*
 * Runs a single gathering job on the person's own tile. After start-up they walk there and a timer
 * of the configured length runs. FinishedWorkingGathering then swaps the tile and sends them to
 * the return point, where the person is reset and the configured amount of the item is added to
 * the campfire inventory.
 */
using static Inventory;
using static Main;
using UnityEngine;
using UnityEngine.AI;

public class CollectingTask : Task
{
    private int taskTime;
    private string taskName;
    private CollectableItems collectedItem;
    private int itemAmount;

    //calling the parent's constructor
    protected CollectingTask(Main.Player player, People people, int taskNumber, int taskTime, string taskName, CollectableItems collectedItem, int itemAmount) : base(player, people, taskNumber)
    {
        this.taskTime = taskTime;
        this.taskName = taskName;
        this.collectedItem = collectedItem;
        this.itemAmount = itemAmount;
    }

    //base task functions

    //start
    public override void StartTask()
    {
        StartSetUp();
        MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, StartWorking);
    }

    private void StartWorking()
    {
        StartTimer(taskTime, taskName, FinishedWorking);
    }

    private void FinishedWorking()
    {
        FinishedWorkingGathering(EndTask);
    }

    private void EndTask()
    {
        ReturnedToOrigin();
        main.AddItemToInventory(InventoryType.Campfire, collectedItem, itemAmount);
        // The item appears in the message by its enum name.
        Main.notification.SendNotification(NotificationController.NotificationType.Note, "One of your citizens gathered " + itemAmount + " " + collectedItem);
    }
}
