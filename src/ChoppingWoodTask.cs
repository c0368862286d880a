/*
 * Drives a person through repeated tree felling. After the shared start-up the person walks to
 * their own tile. NextTileStart then picks an unbuilt, unoccupied tree or recycling-material tile
 * around them, walks there and runs a timer. The tile is swapped to its stump or built state, the
 * person walks back and banks two wood logs, and the search runs again. The loop ends when no
 * candidate is left or the person's felled count in Main reaches its limit; the person then walks
 * to the return point and is reset. Each chosen target is written to the database and held in
 * Main's occupied-tile set, so a paused task can resume on the same tile.
 */
using System.Collections.Generic;
using Firebase.Database;
using static Inventory;
using static Main;
using UnityEngine;

public class ChoppingWoodTask : Task
{
    /// <summary>
    /// Task number 4 is passed to the base, which stores it on the person before StartSetUp saves
    /// them.
    /// </summary>
    public ChoppingWoodTask(Main.Player player, People people) : base(player, people, 4) { }

    //base task functions

    //start
    public override void StartTask()
    {
        StartSetUp();
        // StartSetUp has just placed the person at the campfire spawn, so this walk to their own
        // tile is what leads into the first search.
        MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, NextTileStart);
    }



    //next tile mode (first task choppping)

    //calling this func connects the first chopping with this func (a trigger will overlap with the tree to fell)
    private void NextTileStart()
    {
        // Collects colliders in a vertical capsule centred on the person's tile in world units,
        // with a radius of one tile spacing, filtered by the layer mask passed as the last
        // argument.
        Collider[] hitColliders = Physics.OverlapCapsule(
            new Vector3(GetPeople().peoplexPos * Main.spaceMultiplier, -5, GetPeople().peopleyPos * Main.spaceMultiplier),
            new Vector3(GetPeople().peoplexPos * Main.spaceMultiplier, 5, GetPeople().peopleyPos * Main.spaceMultiplier),
            Main.spaceMultiplier, 8192);

        //getting all terrain tiles in range
        List<Collider> terrainTiles = new List<Collider>();
        foreach (Collider tileCollider in hitColliders)
        {
            if (tileCollider.name.Contains("Tile"))
            {
                // Tile names hold the grid position as "Tile_x|y": the text between '_' and '|' is
                // x and everything after '|' is y, so "Tile_12|7" gives 12 and 7. A colliding
                // object whose name contains "Tile" but lacks this shape makes the conversion
                // throw.
                int xPos = System.Convert.ToInt32(tileCollider.name.Substring(tileCollider.name.IndexOf("_") + 1, tileCollider.name.IndexOf("|") - tileCollider.name.IndexOf("_") - 1));
                int yPos = System.Convert.ToInt32(tileCollider.name.Substring(tileCollider.name.IndexOf("|") + 1, tileCollider.name.Length - tileCollider.name.IndexOf("|") - 1));
                Tile data = Main.GetDataFromFile(xPos, yPos);
                if (data.tileType == (int)TileType.RecyclingMaterial || data.tileType == (int)TileType.Tree)
                {
                    // Only unbuilt recycling material and tree tiles that no other person holds are
                    // candidates.
                    if (data.buildType == 0 && !main.occupiedTiles.Contains(xPos + "|" + yPos))
                    {
                        terrainTiles.Add(tileCollider);
                    }
                }
            }
        }


        //checking if the trees has been cut down
        int felledTrees = Main.felledTreesByPerson[GetPeople().personId - 1];
        // The limit depends on whether the task is new: a fresh task may fell up to three trees,
        // while a resumed one allows only one. With three felled on a new task, the else branch
        // sends the person home. Both cases still need at least one candidate in range.
        bool newTask = Main.NewTask[GetPeople().personId - 1];
        if (terrainTiles.Count >= 1 && ((newTask && felledTrees < 3) || (!newTask && felledTrees < 1)))
        {
            int newXPos, newYPos;
            Tile tileData;
            // A new task picks a random candidate; a resumed one reuses the nextTile position
            // loaded with the person, so the candidate list only decides whether this branch runs.
            if (Main.NewTask[GetPeople().personId - 1])
            {
                Collider tileCollider = terrainTiles[Random.Range(0, terrainTiles.Count)];
                newXPos = System.Convert.ToInt32(tileCollider.name.Substring(tileCollider.name.IndexOf("_") + 1, tileCollider.name.IndexOf("|") - tileCollider.name.IndexOf("_") - 1));
                newYPos = System.Convert.ToInt32(tileCollider.name.Substring(tileCollider.name.IndexOf("|") + 1, tileCollider.name.Length - tileCollider.name.IndexOf("|") - 1));
            }
            else
            {
                newXPos = GetPeople().nextTilexPos;
                newYPos = GetPeople().nextTileyPos;
            }
            // Hides the target tile's mesh and activates its first child; GameObject.Find returns
            // null if no object has this exact name, which would throw here.
            GameObject tile = GameObject.Find("Tile_" + newXPos + "|" + newYPos);
            tile.GetComponent<MeshRenderer>().enabled = false;
            tile.transform.GetChild(0).gameObject.SetActive(true);
            MoveTo(newXPos, newYPos, StartWorkingOnNextTile);
            // Set after MoveTo, which writes "walking", so this label replaces it during the
            // approach.
            GetTaskViewer().taskName.text = "searching for a tree";

            tileData = Main.GetDataFromFile(newXPos, newYPos);
            int newTileType = tileData.tileType;
            // Recycling material becomes build type 1; trees get build type 3 below.
            int newTileBuild = 1;
            int newInfo = tileData.info;
            //changing the trees info tileInfo xmallTree,mallTree, bigTree, grownbigTree=2 -> stumpSmallTree, stumpMallTree, stumpBigTree, stumpGrownbigTree=0, check tree which could be in the way for info=3,tileBuild=3
            if (newTileType == (int)TileType.Tree)
            {
                // Tree info values map to stump values: 2 to 0, 4 to 1, 6 to 3 and 7 to 5; any
                // other info value is kept as it is.
                switch (tileData.info)
                {
                    case 2:
                        newInfo = 0;
                        break;
                    case 4:
                        newInfo = 1;
                        break;
                    case 6:
                        newInfo = 3;
                        break;
                    case 7:
                        newInfo = 5;
                        break;
                }
                newTileBuild = 3;
            }

            //setting the path
            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("nextTilexPos").SetValueAsync(newXPos);
            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("nextTileyPos").SetValueAsync(newYPos);


            //setting the new tile values
            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("newTileType").SetValueAsync(tileData.tileType);
            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("newTileBuild").SetValueAsync(newTileBuild);
            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("info").SetValueAsync(newInfo);
            
            //occupying the new tile
            main.occupiedTiles.Add(newXPos + "|" + newYPos);
            // Rebuilds the person with the target position and replacement values, with item type
            // and amount set to 0.
            People newPeople = new People(GetPeople().working, GetPeople().startedWorking, GetPeople().peoplexPos, GetPeople().peopleyPos, GetPeople().taskNumber, tileData.tileType, GetPeople().rotation, newTileBuild, newInfo, GetPeople().personId, newXPos, newYPos, 0, 0, GetPeople().name, GetPeople().male);
            SetPeople(newPeople);
        }
        else
        {
            // No candidate or limit reached: the person walks to their own tile first, then
            // FinishedNextTileMode heads for the return point.
            MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, FinishedNextTileMode);
        }
    }

    /// <summary>
    /// Runs a 90-unit timer through StartTimer, which on a resumed task subtracts the time already
    /// elapsed and may call the finish handler at once.
    /// </summary>
    private void StartWorkingOnNextTile()
    {
        //next tile next task
        StartTimer(90, "chopping wood", FinishedWorkingOnNextTile);
    }

    private void FinishedWorkingOnNextTile()
    {
        //next tile next task
        GetTaskViewer().taskName.text = "walking";
        // Frees the target so other tasks can claim it; after the swap its build type is no longer
        // 0, so this search will not pick it again.
        main.occupiedTiles.Remove(GetPeople().nextTilexPos + "|" + GetPeople().nextTileyPos);
        Debug.Log("chopped tree");
        MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, ReturnedToStartOfNextTile);
        // Incrementing here, before the loop runs NextTileStart again, feeds the limit check
        // there.
        Main.felledTreesByPerson[GetPeople().personId - 1]++;
        Tile tileData = Main.GetDataFromFile(GetPeople().nextTilexPos, GetPeople().nextTileyPos);
        // The swap uses the stored replacement type, build and info but keeps the tile's current
        // rotation from the file.
        main.FastSwapping(GetPeople().nextTilexPos, GetPeople().nextTileyPos, GetPeople().newTileType, GetPeople().newTileBuild, tileData.rotation, GetPeople().info);
    }

    /// <summary>
    /// Credits the logs to the lumberjack inventory keyed by the person's own tile, then re-enters
    /// NextTileStart, so the cycle repeats until the limit or the candidate list stops it.
    /// </summary>
    private void ReturnedToStartOfNextTile()
    {
        //next tile next task
        main.AddItemToInventory(InventoryType.Lumberjack, CollectableItems.WoodLogs, 2, GetPeople().peoplexPos, GetPeople().peopleyPos);
        Main.sideMenu.UpdateSideMenu();
        Main.notification.SendNotification(NotificationController.NotificationType.Note, "One of your citizens gathered 2 wood logs");
        NextTileStart();
    }

    private void FinishedNextTileMode()
    {
        // Hides the person's own tile mesh and shows its first child before the walk home.
        GameObject tile = GameObject.Find("Tile_" + GetPeople().peoplexPos + "|" + GetPeople().peopleyPos);
        tile.GetComponent<MeshRenderer>().enabled = false;
        tile.transform.GetChild(0).gameObject.SetActive(true);
        // Passes the return point's x and z, the ground-plane coordinates the float MoveTo
        // forwards to the navmesh move.
        MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, NextTileReturnedToOrigin);
    }

    private void NextTileReturnedToOrigin()
    {
        //next tile next task
        GetPerson().SetActive(false);
        GetTaskViewer().gameObject.SetActive(false);
        // Only working and taskNumber are written to the database here; startedWorking is reset
        // only in the rebuilt local person below.
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("working").SetValueAsync(false);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("taskNumber").SetValueAsync(0);


        People oldPeople = GetPeople();
        // Keeps the last target, replacement values and items, clearing working, startedWorking
        // and the task number.
        People newPeople = new People(false, false, oldPeople.peoplexPos, oldPeople.peopleyPos, 0, oldPeople.newTileType, oldPeople.rotation, oldPeople.newTileBuild, oldPeople.info, oldPeople.personId, oldPeople.nextTilexPos, oldPeople.nextTileyPos, oldPeople.itemType, oldPeople.itemAmount, oldPeople.name, oldPeople.male);
        SetPeople(newPeople);
        // Undoes StartSetUp's busy count and frees the own tile it occupied.
        main.busyPeople--;
        main.occupiedTiles.Remove(oldPeople.peoplexPos + "|" + oldPeople.peopleyPos);
    }



    //no next tile mode (second task choppping)
    private void StartWorking()
    {
        // A one-tile variant: a 90-unit timer, then FinishedWorkingGathering walks to the return
        // point and swaps the own tile, and EndTask resets the person through ReturnedToOrigin.
        StartTimer(90, "chopping tree", FinishedWorking);
    }

    private void FinishedWorking()
    {
        FinishedWorkingGathering(EndTask);
    }

    private void EndTask()
    {
        ReturnedToOrigin();
    }
}
