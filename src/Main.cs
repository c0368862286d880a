/*
 * Runs the main scene's game state. On Start it gathers sibling components and named scene
 * objects, fills the static tile-info and building-cost tables, then asks the database for the
 * user's record and continues in LoadGame on the calling thread. LoadGame restores the campfire
 * counts, the tiles (either the fixed start map or the saved tile data), the lumberjack storages
 * and the citizens; each citizen gets a person clone, a task viewer clone and a task object. Tiles
 * live in a static dictionary keyed "x|y", shared by the lookups, the path search and the swaps,
 * and each change is also written under the user's record. A tile swap passes through two first-in
 * first-out queues, so for each FastSwapping the out and then the in callback must follow in the
 * same order.
 */
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// The game manager on "Game Manager": loads the saved game, places the tiles, keeps the citizens
/// and their tasks, the inventories, the path search and the tile swaps.
/// </summary>
public class Main : MonoBehaviour
{
    /// <summary>
    /// The numbers have gaps, and the build dropdown skips 4 to 6 through PathExToPathIn. Tables
    /// sized by (int)Port have one slot per number from 0 to 19.
    /// </summary>
    public enum TileType
    {
        Grass = 1, Water = 2, Path = 3, PathCurve = 4, PathTJunction = 5, PathCrossing = 6, Lumberjack = 9, RecyclingMaterial = 10,
        ProductionTile = 12, SleepingPlace = 15, ConstructionSite = 16, Tree = 18, Port = 19
    }

    /// <summary>
    /// Picks what GetProductionTiles looks for: ProductionTiles searches for Lumberjack tiles,
    /// Storage searches for ProductionTile tiles.
    /// </summary>
    public enum PathRecursionType
    {
        ProductionTiles, Storage
    }

    /// <summary>
    /// StartTaskOnSelectedTiles reads Task on every player to find a free one, so each player needs
    /// a task before then.
    /// </summary>
    public class Player
    {
        public GameObject Person { get; set; }
        public GameObject TaskViewer { get; set; }
        public Task Task { get; set; }
    }

    /// <summary>
    /// Statics outlive a scene load, which is why Start reassigns the references and resets the
    /// tables it owns.
    /// </summary>
    public static DatabaseReference reference;
    public static NotificationController notification;
    public static SideMenu sideMenu;
    public static TradingSystem tradingSystem;
    public static float spaceMultiplier = 2f;
    /// <summary>
    /// Set from the saved mainData; it sizes NewTask and felledTreesByPerson, which are indexed by
    /// personId - 1.
    /// </summary>
    public static int peopleCount;
    public static bool[] NewTask;
    public static int[] felledTreesByPerson;
    /// <summary>
    /// Keys are "Lumberjack" plus "x|y"; values are LumberjackInventory objects, loaded from and
    /// saved to the user's lumberjackStorage.
    /// </summary>
    public static Hashtable lumberjackInformationStorage = new Hashtable();
    public static List<List<int>> infoDataList;
    public static List<List<int>> buildingResourceList;
    public static int[] StorageCollectingRange = { 3 };
    public static int[] PortCollectingRange = { 3 };
    public static int lumberjackCapacity = 10;
    /// <summary>
    /// True only from the start of PlaceTiles until the frame after all tile objects were cloned.
    /// </summary>
    public static bool instantiatingTiles;
    /// <summary>
    /// Keyed "x|y", so the tile at x 3, y 4 is "3|4"; the same key names the tile object
    /// "Tile_3|4".
    /// </summary>
    private static Dictionary<string, Tile> tiles = new Dictionary<string, Tile>();

    public List<string> occupiedTiles = new List<string>();
    public int busyPeople;
    public Transform returnPoint;
    public Transform CampfireSpawnPos1;
    /// <summary>
    /// A name is added when its swap starts and removed when the swap-in finishes.
    /// </summary>
    public List<string> currentlySwappingTileNames = new List<string>();
    public List<Player> players = new List<Player>();
    //by task number
    public string[] ButtonTaskNames = { "", "collect sticks", "collect berries", "", "chop wood", "collect leaves", "collect mushrooms", "collect apples", "fill the storage", "", "items to port", "items from port", "", "", "" };
    /// <summary>
    /// Indexed like ButtonTaskNames, so task 7, collect apples, gathers 5 at a time.
    /// </summary>
    public int[] GatheringAmount = { 0, 2, 3, 0, 2, 2, 3, 5, 2, 0, 2, 2, 0, 0, 0 };
    //by collectable item
    public List<Sprite> GatheringImages = new List<Sprite>();
    public List<Sprite> BuildingResourceSprites = new List<Sprite>();
    public GameObject tilePrefab;
    public GameObject personPrefab;
    public GameObject taskViewerPrefab;

    //the start map, one row a y: G grass, W water, T tree, R recycling material
    private readonly string[] startMap = { "WWWWWWWW", "GGGGGGGG", "GGTGGGRG", "GTTGGGGG", "GGGGGTGG", "GGRGGTTG" };
    /// <summary>
    /// A start-map tree takes standingTrees[(x + y) % 4] as its info; the tree at x 2, y 2 takes
    /// index 0 and gets info 2.
    /// </summary>
    private readonly int[] standingTrees = { 2, 4, 6, 7 };
    private Queue<string> swapOutTiles = new Queue<string>();
    private Queue<string> swapInTiles = new Queue<string>();
    private MouseManager mouseManager;
    private CurrentTileInformation currentTileInformation;

    /// <summary>
    /// The references are looked up first because LoadGame and the tile methods use them. tiles and
    /// the lumberjack storage are replaced so a reloaded scene does not keep the previous run's
    /// data.
    /// </summary>
    private void Start()
    {
        reference = FirebaseDatabase.DefaultInstance.RootReference;
        notification = GameObject.Find("Notification").GetComponent<NotificationController>();
        sideMenu = GameObject.Find("SideBar").GetComponent<SideMenu>();
        tradingSystem = GetComponent<TradingSystem>();
        mouseManager = GetComponent<MouseManager>();
        currentTileInformation = GetComponent<CurrentTileInformation>();
        lumberjackInformationStorage = new Hashtable();
        tiles = new Dictionary<string, Tile>();

        //tile types by info: trees have eight variants, every other type one
        infoDataList = new List<List<int>>();
        // 20 lists, one per number from 0 to 19, each holding only info 0. Tree alone then gets
        // eight variants.
        for (int i = 0; i <= (int)TileType.Port; i++)
        {
            infoDataList.Add(new List<int> { 0 });
        }
        infoDataList[(int)TileType.Tree] = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7 };

        //costs per tile by build dropdown type, then by collectable item
        buildingResourceList = new List<List<int>>();
        // PathInToPathEx(19) is 16, so there are 17 cost lists, one per build dropdown index. Each
        // list has one zero for every CollectableItems name.
        for (int i = 0; i <= PathInToPathEx((int)TileType.Port); i++)
        {
            buildingResourceList.Add(new List<int>(new int[System.Enum.GetNames(typeof(Inventory.CollectableItems)).Length]));
        }
        SetBuildingCosts(TileType.Path, 2, 0, 0);
        SetBuildingCosts(TileType.Lumberjack, 4, 2, 0);
        SetBuildingCosts(TileType.ProductionTile, 4, 0, 2);
        SetBuildingCosts(TileType.SleepingPlace, 4, 4, 0);
        SetBuildingCosts(TileType.Port, 4, 0, 6);

        // FromCurrentSynchronizationContext schedules LoadGame back on the thread that ran Start,
        // where scene objects may be created.
        reference.Child("users").Child(User.UserId).GetValueAsync().ContinueWith(task => LoadGame(task.Result), System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Only sticks, leaves and wood logs are set; every other item keeps a cost of 0. For example,
    /// Port (19) maps to slot 16.
    /// </summary>
    private void SetBuildingCosts(TileType tileType, int sticks, int leaves, int woodLogs)
    {
        List<int> costs = buildingResourceList[PathInToPathEx((int)tileType)];
        costs[(int)Inventory.CollectableItems.Sticks] = sticks;
        costs[(int)Inventory.CollectableItems.Leaves] = leaves;
        costs[(int)Inventory.CollectableItems.WoodLogs] = woodLogs;
    }

    private void LoadGame(DataSnapshot snapshot)
    {
        // A missing record becomes an empty object, which leads to a new game with one person.
        JObject user = snapshot.Exists ? JObject.Parse(snapshot.GetRawJsonValue()) : new JObject();
        SwitchScene.MainJson mainData = user["mainData"] != null ? user["mainData"].ToObject<SwitchScene.MainJson>() : new SwitchScene.MainJson { NewGame = true, People = 1 };
        peopleCount = mainData.People;
        // The counts are set before ShowContent, so the campfire panel shows the loaded values.
        InventoryData.SetStartValues(Inventory.InventoryType.Campfire, mainData.Berries, mainData.Sticks, mainData.Leaves, mainData.Mushrooms, mainData.Apples, mainData.WoodLogs);
        Inventory.ShowContent(Inventory.InventoryType.Campfire);

        JObject tileData = user["tileData"] as JObject;
        // Either missing tile data or the newGame flag rebuilds the map from startMap.
        if (tileData == null || mainData.NewGame)
        {
            for (int y = 0; y < startMap.Length; y++)
            {
                for (int x = 0; x < startMap[y].Length; x++)
                {
                    // 'G' gives index 0 and so type 1, Grass; 'W' gives 2, Water; 'T' and 'R' give
                    // -1 and so 0, which the branches below replace.
                    int tileType = "GW".IndexOf(startMap[y][x]) + 1;
                    int info = 0;
                    if (startMap[y][x] == 'T')
                    {
                        tileType = (int)TileType.Tree;
                        info = standingTrees[(x + y) % standingTrees.Length];
                    }
                    else if (startMap[y][x] == 'R')
                    {
                        tileType = (int)TileType.RecyclingMaterial;
                    }
                    // The rotation step is (x * 7 + y * 3) % 4; the tile at x 1, y 2 gets 13 % 4 =
                    // 1, a 90 degree turn.
                    tiles[x + "|" + y] = new Tile(x, y, tileType, 0, (x * 7 + y * 3) % 4, info);
                }
            }
            // The whole dictionary is saved under its "x|y" keys, the same keys the else branch
            // reads back. Clearing newGame makes the next load take the saved tiles.
            reference.Child("users").Child(User.UserId).Child("tileData").SetRawJsonValueAsync(JsonConvert.SerializeObject(tiles));
            reference.Child("users").Child(User.UserId).Child("mainData").Child("newGame").SetValueAsync(false);
        }
        else
        {
            foreach (JProperty tile in tileData.Properties())
            {
                tiles[tile.Name] = tile.Value.ToObject<Tile>();
            }
        }

        if (user["lumberjackStorage"] is JObject lumberjackStorage)
        {
            foreach (JProperty storage in lumberjackStorage.Properties())
            {
                // The saved key is reused as the storage key, matching the key
                // ChangeLumberjackInventory builds.
                lumberjackInformationStorage[storage.Name] = storage.Value.ToObject<LumberjackInventory>();
            }
        }

        // StartCoroutine runs PlaceTiles up to its first yield at once, so all tile objects exist
        // before the citizens are created.
        StartCoroutine(PlaceTiles());

        NewTask = new bool[peopleCount];
        felledTreesByPerson = new int[peopleCount];
        // Person ids start at 1; person n uses slot n - 1 in the arrays and "person" + n in the
        // saved data.
        for (int personId = 1; personId <= peopleCount; personId++)
        {
            JToken saved = user["peopleInfo"]?["person" + personId];
            // The default for an unsaved person sets the last flag for odd ids, so person 1 gets
            // true and person 2 gets false.
            People people = new People(false, false, 0, 0, 0, 0, 0, 0, 0, personId, 0, 0, 0, 0, "", personId % 2 == 1);
            if (saved != null)
            {
                people = saved.ToObject<People>();
            }
            else
            {
                people.SetRandomPeopleName();
            }

            // Each citizen gets its own clones, named by id and kept inactive here.
            Player player = new Player { Person = Instantiate(personPrefab), TaskViewer = Instantiate(taskViewerPrefab) };
            player.Person.name = "Person" + personId;
            player.TaskViewer.name = "TaskViewer" + personId;
            player.Person.SetActive(false);
            player.TaskViewer.SetActive(false);
            // Every player first gets an IdleTask. A person saved as working then gets a second
            // task of the saved number, which is started.
            new IdleTask(player, people);
            players.Add(player);

            //a person saved while working carries on
            if (people.working)
            {
                CreateTask(people.taskNumber, player, people).StartTask();
            }
        }
    }

    //one tile object per tile; tiles started while placing keep their level of detail free
    private IEnumerator PlaceTiles()
    {
        instantiatingTiles = true;
        foreach (Tile tile in tiles.Values)
        {
            GameObject tileObject = Instantiate(tilePrefab);
            tileObject.name = "Tile_" + tile.x + "|" + tile.y;
            // Grid to world uses spaceMultiplier, so the tile at x 3, y 4 stands at (6, 0, 8).
            tileObject.transform.position = new Vector3(tile.x * spaceMultiplier, 0, tile.y * spaceMultiplier);
            // The rotation is stored in quarter turns; a value of 3 turns the model 270 degrees.
            tileObject.transform.GetChild(0).localRotation = Quaternion.Euler(0, tile.rotation * 90, 0);
        }
        // instantiatingTiles stays true for one frame after the clones are made.
        yield return null;
        instantiatingTiles = false;

        // The distances are read from the database root, not from the user's record, and are
        // applied only when present.
        reference.Child("lodDistances").GetValueAsync().ContinueWith(task =>
        {
            if (task.Result.Exists)
            {
                LODcontroller.ChangeCameraDistances(JsonConvert.DeserializeObject<float[]>(task.Result.GetRawJsonValue()));
            }
        }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
    }

    private Task CreateTask(int taskNumber, Player player, People people)
    {
        // The numbers match the ButtonTaskNames indices. Any other number, 0 included, gives an
        // IdleTask.
        switch (taskNumber)
        {
            case 1: return new CollectingSticksTask(player, people);
            case 2: return new CollectingBerriesTask(player, people);
            case 3: return new ConstructingTaskNormal(player, people);
            case 4: return new ChoppingWoodTask(player, people);
            case 5: return new CollectingLeavesTask(player, people);
            case 6: return new CollectingMushroomsTask(player, people);
            case 7: return new CollectingApplesTask(player, people);
            case 8: return new FillingTheStorageTask(player, people);
            case 9: return new ConstructingTaskWater(player, people);
            case 10: return new MovingItemsToPortTask(player, people);
            case 11: return new MovingItemsToStorageTask(player, people);
            case 12: return new ConstructingStorage(player, people);
            case 13: return new ConstructingSleepingPlaces(player, people);
            case 14: return new ConstructingTaskTEST(player, people);
            default: return new IdleTask(player, people);
        }
    }

    public static Tile GetDataFromFile(int x, int y)
    {
        // Returns null when no tile has that key, for example at x -1; SearchPaths uses the null
        // to stop at the map edge.
        Tile tile;
        tiles.TryGetValue(x + "|" + y, out tile);
        return tile;
    }

    public void StartMultiplePeopleTask(int taskNumber)
    {
        // Passing -1 keeps each tile as it is, so the task only works on the tile.
        StartTaskOnSelectedTiles(taskNumber, -1);
    }

    //builds the chosen tile type on every selected tile
    public void SpecificDropdownChanged(int type, List<BuildingNotification.BuildingResource> resources)
    {
        // The cost is taken from the campfire once per call, before any citizen is sent.
        foreach (BuildingNotification.BuildingResource resource in resources)
        {
            RemoveItemFromInventory(Inventory.InventoryType.Campfire, resource.collectableItem, resource.amount);
        }
        // The dropdown index becomes a tile type; for example, 16 gives Port and task 9, 9 gives
        // ProductionTile and task 12. Every other type uses task 3.
        int tileType = PathExToPathIn(type);
        int taskNumber = 3;
        if (tileType == (int)TileType.Port) taskNumber = 9;
        else if (tileType == (int)TileType.ProductionTile) taskNumber = 12;
        else if (tileType == (int)TileType.SleepingPlace) taskNumber = 13;
        StartTaskOnSelectedTiles(taskNumber, tileType);
    }

    //sends one free citizen to each standard-selected tile; newTileType -1 keeps the tile as it is
    private void StartTaskOnSelectedTiles(int taskNumber, int newTileType)
    {
        // Hashtable order is not fixed, so which tile a given citizen gets is not fixed either.
        // Only standard selections count.
        foreach (DictionaryEntry entry in MouseManager.selectedTiles)
        {
            SelectedTile selected = (SelectedTile)entry.Value;
            if (selected.selectionType != SelectedTile.SelectionType.standartSelection)
            {
                continue;
            }
            // The first player whose task is not working, in person id order, takes the tile. When
            // none is free the loop stops, but everything is still deselected below.
            Player player = players.Find(p => !p.Task.GetWorkingStatus());
            if (player == null)
            {
                notification.SendNotification(NotificationController.NotificationType.Error, "There is no free citizen for this task.");
                break;
            }
            People old = player.Task.GetPeopleExtern();
            Tile tile = GetDataFromFile(selected.x, selected.y);
            // Keeping the tile copies its type, rotation, build type and info. A new type gets a
            // random quarter turn from 0 to 3, with build type and info set to 0.
            People people = newTileType == -1
                ? new People(false, false, selected.x, selected.y, taskNumber, tile.tileType, tile.rotation, tile.buildType, tile.info, old.personId, 0, 0, 0, 0, old.name, old.male)
                : new People(false, false, selected.x, selected.y, taskNumber, newTileType, Random.Range(0, 4), 0, 0, old.personId, 0, 0, 0, 0, old.name, old.male);
            // The flag and the felled-tree count are indexed by personId - 1, like the arrays
            // LoadGame sized.
            NewTask[old.personId - 1] = true;
            felledTreesByPerson[old.personId - 1] = 0;
            CreateTask(taskNumber, player, people).StartTask();
        }
        mouseManager.DeselectEverything();
    }

    public void AddItemToInventory(Inventory.InventoryType inventoryType, Inventory.CollectableItems item, int amount, int x = 0, int y = 0)
    {
        // Lumberjack wood goes to the storage of the tile at x, y, and item is ignored there.
        if (inventoryType == Inventory.InventoryType.Lumberjack)
        {
            ChangeLumberjackInventory(x, y, amount);
            return;
        }
        // Passes 50 for the campfire and 20 for any other inventory as the last argument.
        InventoryData.ChangeContentSpecificAdd(inventoryType, item, amount, inventoryType == Inventory.InventoryType.Campfire ? 50 : 20);
        SaveCampfire(inventoryType);
    }

    public void RemoveItemFromInventory(Inventory.InventoryType inventoryType, Inventory.CollectableItems item, int amount, int x = 0, int y = 0)
    {
        if (inventoryType == Inventory.InventoryType.Lumberjack)
        {
            // Removal reuses the add path with a negative amount; no lower bound is checked here.
            ChangeLumberjackInventory(x, y, -amount);
            return;
        }
        InventoryData.ChangeContentSpecificRemove(inventoryType, item, amount);
        SaveCampfire(inventoryType);
    }

    private void ChangeLumberjackInventory(int x, int y, int woodLogs)
    {
        // The tile at x 4, y 3 uses "Lumberjack4|3". A missing storage is created empty before the
        // change.
        string key = "Lumberjack" + x + "|" + y;
        if (!lumberjackInformationStorage.ContainsKey(key))
        {
            lumberjackInformationStorage[key] = new LumberjackInventory(0);
        }
        LumberjackInventory storage = (LumberjackInventory)lumberjackInformationStorage[key];
        storage.WoodLogs += woodLogs;
        // The entry is saved under the same key that LoadGame reads back.
        reference.Child("users").Child(User.UserId).Child("lumberjackStorage").Child(key).SetRawJsonValueAsync(JsonUtility.ToJson(storage));
        Inventory.ShowContent(Inventory.InventoryType.Lumberjack);
    }

    private void SaveCampfire(Inventory.InventoryType inventoryType)
    {
        // Only the campfire is saved here, and all six counts are rewritten on every change.
        if (inventoryType != Inventory.InventoryType.Campfire)
        {
            return;
        }
        DatabaseReference mainData = reference.Child("users").Child(User.UserId).Child("mainData");
        mainData.Child("berries").SetValueAsync(GetItemCount(Inventory.CollectableItems.Berries));
        mainData.Child("sticks").SetValueAsync(GetItemCount(Inventory.CollectableItems.Sticks));
        mainData.Child("leaves").SetValueAsync(GetItemCount(Inventory.CollectableItems.Leaves));
        mainData.Child("mushrooms").SetValueAsync(GetItemCount(Inventory.CollectableItems.Mushrooms));
        mainData.Child("apples").SetValueAsync(GetItemCount(Inventory.CollectableItems.Apples));
        mainData.Child("woodLogs").SetValueAsync(GetItemCount(Inventory.CollectableItems.WoodLogs));
    }

    public int GetItemCount(Inventory.CollectableItems item)
    {
        // Always reads the campfire inventory, whatever inventory the caller has in mind.
        return InventoryData.GetItemCount(Inventory.InventoryType.Campfire, item);
    }

    //lumberjacks or storages reached from x|y over at most range path tiles, nearest first
    public List<Vector2> GetProductionTiles(int x, int y, int range, PathRecursionType pathRecursionType)
    {
        List<Vector2> found = new List<Vector2>();
        // range counts the path tiles walked. A wanted tile is checked before the range, so with
        // range 1, start (0,0), a path at (1,0) and a lumberjack at (2,0), the lumberjack is still
        // found. Tiles are found in breadth-first order, nearest first.
        int wanted = pathRecursionType == PathRecursionType.ProductionTiles ? (int)TileType.Lumberjack : (int)TileType.ProductionTile;
        SearchPaths(new Vector2(x, y), range, wanted, found);
        return found;
    }

    //the world points from start over the path tiles to target, start on top
    public Stack<Vector2> GetProductionTilesPath(Vector2 target, Vector2 start)
    {
        // The target must be reachable over path tiles from start; otherwise the walk back fails
        // with KeyNotFoundException. The search has no range limit and looks for the target's own
        // type.
        Dictionary<Vector2, Vector2> cameFrom = SearchPaths(start, int.MaxValue, GetDataFromFile((int)target.x, (int)target.y).tileType, new List<Vector2>());
        Stack<Vector2> path = new Stack<Vector2>();
        for (Vector2 tile = target; ; tile = cameFrom[tile])
        {
            // With start (0,0), a path at (1,0) and the target at (2,0), the loop pushes (4,0),
            // (2,0) and (0,0), so the first pop gives the start.
            path.Push(tile * spaceMultiplier);
            if (tile == start)
            {
                return path;
            }
        }
    }

    public Stack<Vector2> ReverseStack(Stack<Vector2> stack)
    {
        // The Stack constructor pushes items in the order they are popped, so the top of the given
        // stack ends at the bottom of the new one.
        return new Stack<Vector2>(stack);
    }

    //breadth first over the 4-neighbour path tiles; returns the tile each tile was reached from
    private Dictionary<Vector2, Vector2> SearchPaths(Vector2 start, int range, int wantedType, List<Vector2> found)
    {
        // Mapping start to itself marks it visited and ends the walk back in
        // GetProductionTilesPath.
        Dictionary<Vector2, Vector2> cameFrom = new Dictionary<Vector2, Vector2> { { start, start } };
        Dictionary<Vector2, int> steps = new Dictionary<Vector2, int> { { start, 0 } };
        Queue<Vector2> queue = new Queue<Vector2>();
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            Vector2 tile = queue.Dequeue();
            foreach (Vector2 next in new[] { tile + new Vector2(1, 0), tile - new Vector2(1, 0), tile + new Vector2(0, 1), tile - new Vector2(0, 1) })
            {
                Tile data = GetDataFromFile((int)next.x, (int)next.y);
                if (data == null || cameFrom.ContainsKey(next))
                {
                    continue;
                }
                // A wanted tile is recorded but not queued, so the search never passes through it.
                // Because it is now in cameFrom, it is found only once.
                if (data.tileType == wantedType)
                {
                    cameFrom[next] = tile;
                    found.Add(next);
                }
                else if (data.tileType >= (int)TileType.Path && data.tileType <= (int)TileType.PathCrossing && steps[tile] < range)
                {
                    cameFrom[next] = tile;
                    steps[next] = steps[tile] + 1;
                    queue.Enqueue(next);
                }
            }
        }
        return cameFrom;
    }

    //the build dropdown counts the four path kinds as one
    public int PathExToPathIn(int tileType)
    {
        // The build dropdown has no entries for types 4 to 6, so indices above 3 move up by three;
        // 6 becomes 9, Lumberjack.
        return tileType <= 3 ? tileType : tileType + 3;
    }

    private static int PathInToPathEx(int tileType)
    {
        // Inverse of PathExToPathIn for types outside 4 to 6; 19 maps to 16.
        return tileType <= 3 ? tileType : tileType - 3;
    }

    //changes the tile data at once and plays the swap
    public void FastSwapping(int x, int y, int tileType, int buildType, int rotation, int info)
    {
        string tileName = x + "|" + y;
        Tile tile = new Tile(x, y, tileType, buildType, rotation, info);
        tiles[tileName] = tile;
        // The data and its saved copy change before the animation plays, so lookups see the new
        // tile at once.
        reference.Child("users").Child(User.UserId).Child("tileData").Child(tileName).SetRawJsonValueAsync(JsonUtility.ToJson(tile));
        if (tileType == (int)TileType.Lumberjack)
        {
            //a new lumberjack starts with its empty storage
            ChangeLumberjackInventory(x, y, 0);
        }
        currentlySwappingTileNames.Add(tileName);
        swapOutTiles.Enqueue(tileName);
        // The tile object must exist under "Tile_x|y"; the swap starts on its model, child 0.
        GameObject.Find("Tile_" + tileName).transform.GetChild(0).GetComponent<Animator>().Play("TileSwapOut");
    }

    public void SwapTilesOutBehaviour()
    {
        // Takes the oldest queued name, so swap-outs must finish in the order they started.
        string tileName = swapOutTiles.Dequeue();
        Transform model = GameObject.Find("Tile_" + tileName).transform.GetChild(0);
        // The new rotation is applied while the model is swapped out, so it turns only as it comes
        // back in.
        model.localRotation = Quaternion.Euler(0, tiles[tileName].rotation * 90, 0);
        swapInTiles.Enqueue(tileName);
        model.GetComponent<Animator>().Play("TileSwapIn");
    }

    public void SwapTilesInBehaviour()
    {
        string tileName = swapInTiles.Dequeue();
        // The same first-in first-out order holds for swap-ins. The info panel refreshes only when
        // it shows this tile.
        currentlySwappingTileNames.Remove(tileName);
        Tile tile = tiles[tileName];
        if (tile.x == currentTileInformation.GetX() && tile.y == currentTileInformation.GetY())
        {
            mouseManager.UpdateGeneralInformation(tile.x, tile.y);
        }
    }
}
