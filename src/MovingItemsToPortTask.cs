/*
 * Moves a chosen number of items from the Campfire inventory to the Port inventory by walking a
 * worker between the first storage tile in range and the port, in loads of at most two. StartTask
 * checks the input, builds the path and its reverse, and queues one detail per load. Each trip
 * runs NextTileStart, a storage timer, MoveToPort, a port timer and FinishedWorkingOnPort, then
 * ReturnedToStartOfNextTile loops back to NextTileStart. When the loop ends, the worker walks back
 * to the return point, and NextTileReturnedToOrigin resets its state in the database and
 * re-enables port tasks.
 */
using static Inventory;
using System.Collections.Generic;
using UnityEngine;

public class MovingItemsToPortTask : Task
{
    private int visitedTiles;

    /// <summary>
    /// True when the amount and item type come from the trading UI, and false when a saved load is
    /// resumed from the person's stored itemType and itemAmount.
    /// </summary>
    private bool newTask;

    /// <summary>
    /// Largest load per trip: the amount is split into loads of this size plus one remainder load.
    /// </summary>
    private readonly int transportingAmount = 2;

    private Stack<Vector2> pathToStorage;

    private Stack<Vector2> pathToPort;

    /// <summary>
    /// Queue of pending loads; NextTileStart takes one from the front for each trip.
    /// </summary>
    private List<ProductionTile.ProductionTileDetail> productionTileDetails;

    public MovingItemsToPortTask(Main.Player player, People people) : base(player, people, 10)
    {
        visitedTiles = 0;
        productionTileDetails = new List<ProductionTile.ProductionTileDetail>();
    }

    public override void StartTask()
    {
        StartSetUp();
        // personId starts at 1, so the flag for a person is at index personId - 1.
        newTask = Main.NewTask[GetPeople().personId - 1];
        // Only the first storage tile found within range 3 of the person is used below.
        List<Vector2> productionTiles = main.GetProductionTiles(
            GetPeople().peoplexPos,
            GetPeople().peopleyPos,
            3,
            Main.PathRecursionType.Storage);

        if (newTask)
        {
            // Empty text, or text that is no whole number, gets the same error.
            if (!int.TryParse(Main.tradingSystem.toPortAmount.text, out int typedAmount) || typedAmount <= 0)
            {
                Main.notification.SendNotification(NotificationController.NotificationType.Error,
                    "You must enter an amount > 0");
                // On invalid input the worker walks back to the return point and is reset there,
                // and no inventory is touched.
                MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
                return;
            }
        }

        if (productionTiles.Count > 0)
        {
            Vector2 productionTile = productionTiles[0];

            pathToStorage = main.GetProductionTilesPath(productionTile,
                new Vector2(GetPeople().peoplexPos, GetPeople().peopleyPos));
            // The return leg from the port uses the reverse of this path.
            pathToPort = main.ReverseStack(pathToStorage);

            int amount;

            if (newTask)
            {
                // This parse cannot fail, because the same text passed the TryParse check above
                // under the same newTask condition.
                amount = int.Parse(Main.tradingSystem.toPortAmount.text);
            }
            else
            {
                amount = GetPeople().itemAmount;
                // A resumed load is capped at the per-trip size.
                if (amount > transportingAmount)
                    amount = transportingAmount;
            }

            // A resumed task carries the saved load's item type.
            CollectableItems itemType = newTask ?
                (CollectableItems)Main.tradingSystem.DropdownToCollectableItem(Main.tradingSystem.toPortItemType.value) : (CollectableItems)GetPeople().itemType;

            // Stock is checked in the Campfire inventory, the same inventory MoveToPort later
            // removes items from.
            int maxItemAmount = InventoryData.GetItemCount(InventoryType.Campfire, itemType);

            if (amount > maxItemAmount)
            {
                Main.notification.SendNotification(NotificationController.NotificationType.Error,
                    "the ordered amount of " + itemType + " isn't in stock");
                // Here the worker is reset where it stands, with no walk back to the return point.
                NextTileReturnedToOrigin();
                return;
            }

            // Port tasks stay disabled until NextTileReturnedToOrigin enables them again.
            Main.tradingSystem.DisablePortTasks();

            // For an amount of 5, the loop runs for i = 0 and i = 2 and adds two loads of 2, and
            // the block below adds a load of 1. For an amount of 4, it adds two loads of 2 and no
            // remainder.
            for (int i = 0; i < amount - amount % transportingAmount; i += transportingAmount)
            {
                productionTileDetails.Add(new ProductionTile.ProductionTileDetail(productionTile, itemType,
                    transportingAmount));
            }

            if (amount % transportingAmount != 0)
            {
                productionTileDetails.Add(new ProductionTile.ProductionTileDetail(productionTile, itemType,
                    amount % transportingAmount));
            }


            MoveTo((int)productionTile.x, (int)productionTile.y, NextTileStart);
            // The saved next-tile position is what FinishedNextTileMode later reads to free this
            // tile's key.
            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo")
                .Child("person" + GetPeople().personId).Child("nextTilexPos").SetValueAsync(productionTile.x);

            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo")
                .Child("person" + GetPeople().personId).Child("nextTileyPos").SetValueAsync(productionTile.y);

            // Reserves the storage tile under an "x|y" key.
            main.occupiedTiles.Add(productionTile.x + "|" + productionTile.y);

        }
        else
        {
            Main.notification.SendNotification(NotificationController.NotificationType.Error,
                "There are no storages in range to the port connected via a path");
            MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
        }

    }

    private void NextTileStart()
    {
        // A resumed task makes one round trip, then the worker goes home.
        if (newTask || (!newTask && visitedTiles < 1))
        {
            if (productionTileDetails.Count > 0)
            {
                Debug.Log("there are items left for transportation");
                ProductionTile.ProductionTileDetail productionTileDetail = productionTileDetails[0];
                Vector2 productionTile = productionTileDetails[0].productionTile;
                // The load is taken off the queue before its trip starts, so each detail is
                // carried once.
                productionTileDetails.Remove(productionTileDetail);

                StartWorkingOnStorage();

                // The current load is saved so that a resumed task can continue with it.
                Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("itemType").SetValueAsync((int)productionTileDetail.itemType);

                Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("itemAmount").SetValueAsync(productionTileDetail.itemAmount);

                People oldPeople = GetPeople();
                // The person is rebuilt with the load's tile and item fields, because MoveToPort
                // and FinishedWorkingOnPort read the load through GetPeople.
                People newPeople = new People(oldPeople.working, oldPeople.startedWorking, oldPeople.peoplexPos, oldPeople.peopleyPos, oldPeople.taskNumber, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId, (int)productionTile.x, (int)productionTile.y, (int)productionTileDetail.itemType, productionTileDetail.itemAmount, oldPeople.name, oldPeople.male);
                SetPeople(newPeople);
            }
            else
            {
                Debug.Log("no items left for transportation");
                FinishedNextTileMode();
            }
        }
        else
        {
            FinishedNextTileMode();
        }
    }

    private void StartWorkingOnStorage()
    {
        StartTimer(45, "gathering resources", MoveToPort);
    }

    private void MoveToPort()
    {
        // Items leave Campfire when the storage timer ends, and they reach Port only after the
        // port timer.
        main.RemoveItemFromInventory(InventoryType.Campfire, (CollectableItems)GetPeople().itemType, GetPeople().itemAmount, 0, 0);
        MoveToWayPoint(pathToPort, StartWorkingOnPort);
    }

    private void StartWorkingOnPort()
    {
        StartTimer(45, "filling the storage", FinishedWorkingOnPort);
    }

    private void FinishedWorkingOnPort()
    {
        main.AddItemToInventory(InventoryType.Port, (CollectableItems)GetPeople().itemType, GetPeople().itemAmount, 0, 0);
        // The worker walks back along the path to the storage tile before the next load is taken.
        MoveToWayPoint(pathToStorage, ReturnedToStartOfNextTile);
    }

    private void ReturnedToStartOfNextTile()
    {
        Main.sideMenu.UpdateSideMenu();

        NextTileStart();
    }


    private void FinishedNextTileMode()
    {
        // Frees the storage tile that StartTask reserved.
        main.occupiedTiles.Remove(GetPeople().nextTilexPos + "|" + GetPeople().nextTileyPos);
        MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
    }

    private void NextTileReturnedToOrigin()
    {
        GetPerson().SetActive(false);
        GetTaskViewer().gameObject.SetActive(false);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("working").SetValueAsync(false);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("taskNumber").SetValueAsync(0);

        People oldPeople = GetPeople();
        // Clears the working flags and sets taskNumber to 0, to match the database writes above.
        People newPeople = new People(false, false, oldPeople.peoplexPos, oldPeople.peopleyPos, 0, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId, oldPeople.nextTilexPos, oldPeople.nextTileyPos, oldPeople.itemType, oldPeople.itemAmount, oldPeople.name, oldPeople.male);
        SetPeople(newPeople);
        main.busyPeople--;

        // Frees the key for the person's own position, not the storage tile.
        main.occupiedTiles.Remove(oldPeople.peoplexPos + "|" + oldPeople.peopleyPos);
        Main.tradingSystem.EnablePortTasks();
    }
}
