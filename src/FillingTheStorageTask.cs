/*
 * Carries wood logs from lumberjack production tiles to the campfire storage. StartTask asks Main
 * for production tiles reachable by path and splits each tile's logs into loads of at most two.
 * NextTileStart takes the loads in order: walk the path to the tile, run a timer, remove the load
 * from that lumberjack inventory, then walk the reversed path back and add it to the campfire. A
 * new task keeps going until the loads run out, while a resumed task makes one trip. Finally the
 * person walks to the return point and is reset.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using static Inventory;
using static Main;
using UnityEngine;

public class FillingTheStorageTask : Task
{
    /// <summary>
    /// Largest load per trip; AddItemToProductionTileStorage splits stocks by it.
    /// </summary>
    private readonly int transportingAmount = 2;
    /// <summary>
    /// Counts trips started on this instance; a resumed task stops after the first.
    /// </summary>
    private int visitedTiles;
    private bool newTask;
    /// <summary>
    /// The tile the cached paths lead to, so consecutive loads from one tile reuse them.
    /// </summary>
    private Vector2 oldProductionTile;
    private Stack<Vector2> pathToProductionTile;
    private Stack<Vector2> pathToStorage;
    private List<ProductionTile.ProductionTileDetail> productionTileDetails; //storing all the values of the tiles (amount of items and the tile)

    public FillingTheStorageTask(Main.Player player, People people) : base(player, people, 8)
    {
        visitedTiles = 0;
        productionTileDetails = new List<ProductionTile.ProductionTileDetail>();
    }


    //base task functions

    
    //start
    public override void StartTask()
    {
        StartSetUp();
        // Read once here; NextTileStart uses it to decide whether more than one trip is allowed.
        newTask = Main.NewTask[GetPeople().personId - 1];


        //get all production tiles
        List<Vector2> cutDownTrees = main.GetProductionTiles(GetPeople().peoplexPos, GetPeople().peopleyPos, 3, PathRecursionType.ProductionTiles);
        if (cutDownTrees.Count > 0)
        {
            //add the items to the productionTileDetail list
            AddItemToProductionTileStorage(cutDownTrees);

            MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, NextTileStart);
        }
        else
        {
            Main.notification.SendNotification(NotificationController.NotificationType.Error, "There are no production tiles in range to the storage connected via a path");
            // With no tiles the person goes straight to the return point from the campfire spawn,
            // skipping the walk to their own tile.
            FinishedNextTileMode();
        }
    }

    //adding the wood logs storage to the productionTileDetail list to make in more precise when transporting
    private void AddItemToProductionTileStorage(List<Vector2> productionTiles)
    {
        Debug.Log("adding an item to the production tile storage");
        if (productionTiles.Count >= 1)
        {
            foreach (Vector2 prodTile in productionTiles)
            {
                Debug.Log("tile pos: " + prodTile.x + "|" + prodTile.y);
                // Reads the wood log stock from the lumberjack entry keyed "Lumberjack" plus the
                // tile's x|y; a missing key or another inventory type would throw.
                int amountItems = ((LumberjackInventory)Main.lumberjackInformationStorage["Lumberjack" + prodTile.x + "|" + prodTile.y]).WoodLogs;
                // Splits the stock into loads of transportingAmount: 5 logs give loads of 2, 2 and
                // 1, and a stock of 0 or less gives none.
                while (amountItems > 0)
                {
                    if (amountItems >= transportingAmount)
                    {
                        productionTileDetails.Add(new ProductionTile.ProductionTileDetail(prodTile, CollectableItems.WoodLogs, transportingAmount));
                    }
                    else
                    {
                        productionTileDetails.Add(new ProductionTile.ProductionTileDetail(prodTile, CollectableItems.WoodLogs, amountItems));

                    }
                    amountItems -= transportingAmount;
                }
            }
        }
    }


    private void NextTileStart()
    {
        // Resumed tasks pass only while visitedTiles is 0; new tasks pass every time.
        if ((!newTask && visitedTiles < 1)|| newTask)
        {
            if (productionTileDetails.Count > 0)
            {
                Debug.Log("prodcution tile in range");
                //get and remove first item in the list
                ProductionTile.ProductionTileDetail detail = productionTileDetails[0];
                Vector2 nextTileCoords = productionTileDetails[0].productionTile;
                productionTileDetails.Remove(detail);

                // Paths are recomputed only for the first trip or when the tile changes; the
                // return path is the reverse of the outbound stack.
                if (pathToProductionTile == null || oldProductionTile != nextTileCoords)
                {
                    pathToProductionTile = main.GetProductionTilesPath(nextTileCoords, new Vector2(GetPeople().peoplexPos, GetPeople().peopleyPos));
                    pathToStorage = main.ReverseStack(pathToProductionTile);
                }
                oldProductionTile = nextTileCoords;
                MoveToWayPoint(pathToProductionTile, StartWorkingOnNextTile);

                //setting the path
                Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("nextTilexPos").SetValueAsync(nextTileCoords.x);
                Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("nextTileyPos").SetValueAsync(nextTileCoords.y);

                //setting the produciton tile information
                Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("itemType").SetValueAsync((int)detail.itemType);
                Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("itemAmount").SetValueAsync(detail.itemAmount);

                //occupying the tile
                main.occupiedTiles.Add(nextTileCoords.x + "|" + nextTileCoords.y);
                People oldPeople = GetPeople();
                // Records the target and the load on the person; later steps read itemAmount from
                // here.
                People newPeople = new People(oldPeople.working, oldPeople.startedWorking, oldPeople.peoplexPos, oldPeople.peopleyPos, oldPeople.taskNumber, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId, (int)nextTileCoords.x, (int)nextTileCoords.y, (int)detail.itemType, detail.itemAmount, oldPeople.name, oldPeople.male);
                SetPeople(newPeople);
            }

            //no production tile in range
            else
            {
                Debug.Log("no production tile in range");
                FinishedNextTileMode();
            }
        }
        else
        {
            FinishedNextTileMode();
        }
    }

    private void StartWorkingOnNextTile()
    {
        visitedTiles++;
        StartTimer(45, "filling the storage", FinishedWorkingOnNextTile);
    }

    private void FinishedWorkingOnNextTile()
    {
        main.occupiedTiles.Remove(GetPeople().nextTilexPos + "|" + GetPeople().nextTileyPos);
        MoveToWayPoint(pathToStorage, ReturnedToStartOfNextTile);
        // Logs leave the lumberjack stock when the carrier sets off and reach the campfire only on
        // arrival in ReturnedToStartOfNextTile.
        main.RemoveItemFromInventory(InventoryType.Lumberjack, CollectableItems.WoodLogs, GetPeople().itemAmount, GetPeople().nextTilexPos, GetPeople().nextTileyPos);   
    }


    private void ReturnedToStartOfNextTile()
    {
        //transport from production tile to storage
        main.AddItemToInventory(InventoryType.Campfire, CollectableItems.WoodLogs, GetPeople().itemAmount);
        Main.sideMenu.UpdateSideMenu();


        // Loops back for the next load or the end of the job.
        NextTileStart();
    }


    private void FinishedNextTileMode()
    {
        Debug.Log("finished next tile mode");
        MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
    }

    private void NextTileReturnedToOrigin()
    {
        GetPerson().SetActive(false);
        GetTaskViewer().gameObject.SetActive(false);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("working").SetValueAsync(false);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("taskNumber").SetValueAsync(0);


        People oldPeople = GetPeople();
        People newPeople = new People(false, false, oldPeople.peoplexPos, oldPeople.peopleyPos, 0, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId, oldPeople.nextTilexPos, oldPeople.nextTileyPos, oldPeople.itemType, oldPeople.itemAmount, oldPeople.name, oldPeople.male);
        SetPeople(newPeople);
        main.busyPeople--;
        // Undoes StartSetUp's busy count and frees the occupied own tile; only working and
        // taskNumber were written to the database above.
        main.occupiedTiles.Remove(oldPeople.peoplexPos + "|" + oldPeople.peopleyPos);
    }
}
