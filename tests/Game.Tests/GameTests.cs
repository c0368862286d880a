/*
 * Gameplay tests that drive the game through the Play helpers. Most tests build a saved game from
 * a letter map with Game, select tiles with Click and press buttons with Do. They then advance
 * simulated time with Wait and check campfire counts, tile data, lumberjack storage, the saved
 * database and the notification text. Game resets the engine, database and statics, so tests share
 * nothing. Inside a test the order matters: a task finishes only after enough waited time, and the
 * single citizen must be free before the next task starts.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static Inventory;
using static Play;

public class GameTests
{
    /// <summary>
    /// A 4 by 2 grass map with no buildings, for tests that only need a free tile and a citizen.
    /// </summary>
    private static readonly string[] Field = { "GGGG", "GGGG" };

    /// <summary>
    /// Task buttons are found by their label, such as "collect sticks", after MenuButton opens the
    /// menu.
    /// </summary>
    private static void StartTask(int x, int y, string button)
    {
        Click(x, y);
        Do("press MenuButton");
        Do("press " + button);
        Do("press MenuButton");
    }

    /// <summary>
    /// Reads the stored tile record, so assertions see its tileType, buildType and info fields.
    /// </summary>
    private static Tile Data(int x, int y) { return Main.GetDataFromFile(x, y); }

    [Fact]
    public void NewGameShowsTheStartMapAndOneCitizen()
    {
        Reset();
        Scene("Menu");
        Do("press RequestRestart");
        Do("press Restart");
        Do("press Play");
        Wait(0.3f);
        // The start map has 48 tiles, counted both as Tile_ objects and as keys under tileData.
        Assert.Equal(48, Engine.ActiveObjects().Where(g => g.name.StartsWith("Tile_")).Count());
        Assert.Equal((int)Main.TileType.Water, Data(0, 0).tileType);
        Assert.Single(Manager.players);
        Assert.Equal(48, ((JObject)Saved("tileData")).Count);
        Assert.False((bool)Saved("mainData/newGame"));
    }

    [Fact]
    public void SavedGameComesBackAndAWorkingCitizenCarriesOn()
    {
        // A lumberjack at 1|0, 5 sticks and two citizens. The callback writes the lumberjack's 4
        // logs and a person2 record after Reset and before the map, so the scene loads them
        // together.
        Game(new[] { "GLGG" }, "\"sticks\":5", 2, () =>
        {
            // Lumberjack storage keys are "Lumberjack" plus the tile key, here 1|0.
            UserDb.Child("lumberjackStorage/Lumberjack1|0").SetRawJsonValueAsync("{\"WoodLogs\":4}");
            UserDb.Child("peopleInfo/person2").SetRawJsonValueAsync(JsonUtility.ToJson(new People(true, false, 3, 0, 2, 1, 0, 0, 0, 2, 0, 0, 0, 0, "Mia", false)));
        });
        Assert.Equal((int)Main.TileType.Lumberjack, Data(1, 0).tileType);
        Assert.Equal(5, Count(CollectableItems.Sticks));
        Assert.Equal(4, ((LumberjackInventory)Main.lumberjackInformationStorage["Lumberjack1|0"]).WoodLogs);
        Assert.Equal(2, Manager.players.Count);
        // Two players are counted, but only Person2, the one with a saved record, has an object
        // under its name.
        Assert.NotNull(GameObject.Find("Person2"));
        Assert.Null(GameObject.Find("Person1"));
        // Nothing is started here, so the 3 berries that reach the campfire within 50 seconds come
        // from the loaded citizen.
        Wait(50);
        Assert.Equal(3, Count(CollectableItems.Berries));
    }

    [Fact]
    public void GatheringTasksBringTheirItemsHome()
    {
        Game(Field);
        // Each tuple holds the menu label, the item, its mainData key and the amount one task
        // yields, for example 3 berries or 5 apples.
        var jobs = new[] { ("collect sticks", CollectableItems.Sticks, "sticks", 2), ("collect berries", CollectableItems.Berries, "berries", 3),
            ("collect leaves", CollectableItems.Leaves, "leaves", 2), ("collect mushrooms", CollectableItems.Mushrooms, "mushrooms", 3),
            ("collect apples", CollectableItems.Apples, "apples", 5) };
        // One citizen runs the tasks in turn, so each 100-second wait must let it come back. If it
        // did not, the next start would be refused. Counts start at zero, so each count equals
        // that task's yield.
        foreach (var (button, item, saved, amount) in jobs)
        {
            StartTask(1, 1, button);
            Wait(100);
            Assert.Equal(amount, Count(item));
            Assert.Equal(amount, (int)Saved("mainData/" + saved));
            Assert.Equal("One of your citizens gathered " + amount + " " + item, Note);
        }
    }

    [Fact]
    public void ChoppingFellsThreeTreesNextToTheLumberjack()
    {
        // Trees at 0|0, 1|0, 2|0 and 0|1 surround the lumberjack at 1|1. Game creates tree tiles
        // with a last constructor value of 2 instead of 0.
        Game(new[] { "TTTG", "TLGG", "GGGG" });
        StartTask(1, 1, "chop wood");
        Wait(400);
        var trees = new[] { (0, 0), (1, 0), (2, 0), (0, 1) }.Select(t => Data(t.Item1, t.Item2)).ToList();
        // Exactly three of the four trees end with info 0 and buildType 3.
        Assert.Equal(3, trees.Count(t => t.info == 0 && t.buildType == 3));
        // Three felled trees give 6 logs, 2 each, kept in the lumberjack's own storage.
        Assert.Equal(6, ((LumberjackInventory)Main.lumberjackInformationStorage["Lumberjack1|1"]).WoodLogs);
        Assert.Equal(6, (int)Saved("lumberjackStorage/Lumberjack1|1/WoodLogs"));
        Assert.Empty(Manager.currentlySwappingTileNames);
    }

    /// <summary>
    /// Each row gives the ground letter, dropdown index, stock, result, the construction site's
    /// buildType and the build time in seconds. For example, a lumberjack (index 6) on grass costs
    /// 4 sticks and 2 leaves and is finished between 175 and 185 seconds.
    /// </summary>
    [Theory]
    [InlineData("G", 6, "\"sticks\":4,\"leaves\":2", Main.TileType.Lumberjack, 0, 180)]
    [InlineData("W", 16, "\"sticks\":4,\"woodLogs\":6", Main.TileType.Port, 1, 420)]
    [InlineData("G", 9, "\"sticks\":4,\"woodLogs\":2", Main.TileType.ProductionTile, 0, 180)]
    [InlineData("G", 12, "\"sticks\":4,\"leaves\":4", Main.TileType.SleepingPlace, 0, 240)]
    public void BuildingTurnsTheTileIntoASiteAndThenTheBuilding(string ground, int choice, string stock, Main.TileType built, int site, int time)
    {
        Game(new[] { ground + "G" }, stock);
        Click(0, 0);
        Do("choose BuildDropdown " + choice);
        Assert.Equal("4", Text("CostAmount"));
        Do("press BuildButton");
        // Each stock equals the price, so pressing Build spends everything at once: 4 + 2 = 6
        // items for the lumberjack.
        Assert.Equal(0, Count(CollectableItems.Sticks) + Count(CollectableItems.Leaves) + Count(CollectableItems.WoodLogs));
        // Five seconds before the build time the tile is still a site. Ten seconds later it is the
        // building, in tile data and in the save.
        Wait(time - 5);
        Assert.Equal(((int)Main.TileType.ConstructionSite, site), (Data(0, 0).tileType, Data(0, 0).buildType));
        Wait(10);
        Assert.Equal((int)built, Data(0, 0).tileType);
        Assert.Equal((int)built, (int)Saved("tileData/0|0/tileType"));
    }

    [Fact]
    public void BuildingIsRefusedWithoutResourcesOrFreeCitizens()
    {
        // 3 sticks are one short of the lumberjack's 4.
        Game(Field, "\"sticks\":3");
        Click(0, 0);
        Do("choose BuildDropdown 6");
        Assert.Equal(Color.red, GameObject.Find("CostAmount").GetComponent<UnityEngine.UI.Text>().color);
        // Missing resources colour the cost red and remove the BuildButton entirely.
        Assert.Null(GameObject.Find("BuildButton"));
        Do("press BuildClose");
        Assert.Null(GameObject.Find("BuildingPanel"));

        // With the only citizen collecting sticks, index 3 fails on PeopleResourceText rather than
        // on cost, and a second task is refused.
        StartTask(1, 1, "collect sticks");
        Click(0, 0);
        Do("choose BuildDropdown 3");
        Assert.Equal(Color.red, GameObject.Find("PeopleResourceText").GetComponent<UnityEngine.UI.Text>().color);
        Assert.Null(GameObject.Find("BuildButton"));
        Do("press BuildClose");
        Do("press MenuButton");
        Do("press collect berries");
        Assert.Equal("There is no free citizen for this task.", Note);
        Assert.Equal(1, Manager.busyPeople);
    }

    [Fact]
    public void FillingTheStorageCarriesTheLogsOfConnectedLumberjacks()
    {
        // Storages at 0|0 and 0|1, a path at 1|0 and a lumberjack at 2|0 holding 5 logs. Only the
        // storage at 0|0 reaches the lumberjack over the path.
        Game(new[] { "SPLG", "SGGG" }, before: () => UserDb.Child("lumberjackStorage/Lumberjack2|0").SetRawJsonValueAsync("{\"WoodLogs\":5}"));
        StartTask(0, 0, "fill the storage");
        Wait(60);
        // Logs arrive in loads: 2 after 60 seconds and all 5 after 360, which empties the
        // lumberjack.
        Assert.Equal(2, Count(CollectableItems.WoodLogs));
        Wait(300);
        Assert.Equal(5, Count(CollectableItems.WoodLogs));
        Assert.Equal(0, ((LumberjackInventory)Main.lumberjackInformationStorage["Lumberjack2|0"]).WoodLogs);

        // The storage at 0|1 is refused at once, and within a second no citizen is busy.
        StartTask(0, 1, "fill the storage");
        Assert.Equal("There are no production tiles in range to the storage connected via a path", Note);
        Wait(1);
        Assert.Equal(0, Manager.busyPeople);
    }

    [Fact]
    public void FillingTheStorageFromANewLumberjackFindsNothingToCarry()
    {
        Game(new[] { "SG" }, "\"sticks\":4,\"leaves\":2");
        Click(1, 0);
        Do("choose BuildDropdown 6");
        Do("press BuildButton");
        // 185 seconds passes the 180-second lumberjack build, so its storage exists with 0 logs.
        Wait(185);
        Assert.Equal(0, (int)Saved("lumberjackStorage/Lumberjack1|0/WoodLogs"));
        StartTask(0, 0, "fill the storage");
        // With nothing to carry, the citizen is free again within 2 seconds.
        Wait(2);
        Assert.Equal(0, Manager.busyPeople);
        Assert.Equal(0, Count(CollectableItems.WoodLogs));
    }

    /// <summary>
    /// Opens the port at 0|y, types the amount, picks option 1 (Berries in the notes) and presses
    /// the To or From button. To moves items from the campfire to the port, and From moves them
    /// back.
    /// </summary>
    private static void Trade(string direction, string amount, int y = 0)
    {
        Click(0, y);
        Do("type " + direction + "PortAmount " + amount);
        Do("choose " + direction + "PortItem 1");
        Do("press " + direction + "PortButton");
    }

    [Fact]
    public void PortTradingMovesItemsBothWays()
    {
        Game(new[] { "HPSG", "HGGG" }, "\"berries\":5");
        Trade("To", "3");
        Assert.False(GameObject.Find("ToPortButton").GetComponent<UnityEngine.UI.Button>().interactable);
        Wait(400);
        // 5 berries minus 3 sent gives (2, 3). Sending 2 back later gives (4, 1).
        Assert.Equal((2, 3), (Count(CollectableItems.Berries), Count(CollectableItems.Berries, InventoryType.Port)));
        Assert.True(GameObject.Find("FromPortButton").GetComponent<UnityEngine.UI.Button>().interactable);
        Do("press PortClose");
        Trade("From", "2");
        Wait(300);
        Assert.Equal((4, 1), (Count(CollectableItems.Berries), Count(CollectableItems.Berries, InventoryType.Port)));
        // A fresh game with person1 saved first. Without any click, 2 berries reach the port
        // within 200 seconds, giving (3, 2).
        Game(new[] { "HPSG", "HGGG" }, "\"berries\":5,\"sticks\":5", before: () => UserDb.Child("peopleInfo/person1").SetRawJsonValueAsync(
            JsonUtility.ToJson(new People(true, false, 0, 0, 10, 0, 0, 0, 0, 1, 2, 0, (int)CollectableItems.Berries, 2, "Mia", false))));
        Wait(200);
        Assert.Equal((3, 2), (Count(CollectableItems.Berries), Count(CollectableItems.Berries, InventoryType.Port)));
    }

    /// <summary>
    /// The amounts "", 0, x and 99999999999 (beyond the int range) all give the same note. 9
    /// exceeds the 5 berries, 1 exceeds the empty port, and the port in row 1 has no path.
    /// </summary>
    [Theory]
    [InlineData(0, "To", "", "You must enter an amount > 0")]
    [InlineData(0, "From", "0", "You must enter an amount > 0")]
    [InlineData(0, "To", "x", "You must enter an amount > 0")]
    [InlineData(0, "From", "99999999999", "You must enter an amount > 0")]
    [InlineData(0, "To", "9", "the ordered amount of Berries isn't in stock")]
    [InlineData(0, "From", "1", "the ordered amount of Berries isn't in stock")]
    [InlineData(1, "To", "1", "There are no storages in range to the port connected via a path")]
    public void PortTradingRefusals(int y, string direction, string amount, string message)
    {
        Game(new[] { "HPSG", "HGGG" }, "\"berries\":5");
        Trade(direction, amount, y);
        Assert.Equal(message, Note);
        Wait(2);
        Assert.Equal(0, Manager.busyPeople);
        // After any refusal no citizen stays busy and the button is usable again.
        Assert.True(GameObject.Find(direction + "PortButton").GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void InventoriesKeepTheirCapacity()
    {
        Game(Field, "\"sticks\":44");
        Manager.AddItemToInventory(InventoryType.Campfire, CollectableItems.Berries, 2);
        // 44 sticks plus 2 berries make 46 items, which triggers the close-to-full note.
        Assert.Equal("Your Campfire inventory is close to full with 46 items.", Note);
        StartTask(1, 1, "collect apples");
        Wait(200);
        // An apples task yields 5, but only 4 fit here: 46 + 4 = 50.
        Assert.Equal(4, Count(CollectableItems.Apples));
        Assert.Equal(4, (int)Saved("mainData/apples"));
        Manager.AddItemToInventory(InventoryType.Port, CollectableItems.Sticks, 25);
        // The port keeps only 20 of 25 sticks.
        Assert.Equal(20, Count(CollectableItems.Sticks, InventoryType.Port));
        Assert.Equal("Your Port inventory is full. The maximal capacity is 20 items.", Note);
    }

    [Fact]
    public void SwappingTilesIgnoreClicksAndRefreshTheSelectedTile()
    {
        Game(Field, "\"sticks\":4,\"leaves\":2");
        Click(1, 1);
        Do("choose BuildDropdown 6");
        Do("press BuildButton");
        Wait(0.3f);
        // While the tile is swapping, a click is ignored: no highlight, and the panel still shows
        // Grass.
        Assert.Contains("1|1", Manager.currentlySwappingTileNames);
        Click(1, 1);
        Assert.False(Highlighted(1, 1));
        Assert.Equal("Grass", Text("SelectedTileType"));
        Wait(1.5f);
        Assert.Empty(Manager.currentlySwappingTileNames);
        // When the swap ends, the panel shows ConstructionSite without a new click, and clicks
        // work again.
        Assert.Equal("ConstructionSite", Text("SelectedTileType"));
        Click(1, 1);
        Assert.True(Highlighted(1, 1));
    }
}
