// Test helpers: each test loads a scene of the host example on a fresh engine and database, and
// plays it with the example's own typed commands.
using System;
using System.IO;
using System.Linq;
using Firebase.Database;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

    static Play()
    {
        Host.Start(DataFolder);
    }

    public static DatabaseReference Db { get { return FirebaseDatabase.DefaultInstance.RootReference; } }
    public static DatabaseReference UserDb { get { return Db.Child("users").Child(User.UserId); } }
    public static Main Manager { get { return GameObject.Find("Game Manager").GetComponent<Main>(); } }

    /// <summary>A fresh engine, database, preferences and game statics.</summary>
    public static void Reset()
    {
        Engine.Reset();
        FirebaseDatabase.Reset();
        Array.Clear(InventoryData.inventoryDataArr);
        MouseManager.selectedTiles.Clear();
        LODcontroller.lodList.Clear();
        PlayerPrefs.DeleteAll();
        Environment.SetEnvironmentVariable("GAME_HTTP_BASE", null);
    }

    public static void Scene(string name)
    {
        Engine.LoadScene(name);
        Host.Wait(0.3f);
    }

    /// <summary>
    /// The Main scene on a saved game: map rows (y = 0 first) of G grass, W water, P path,
    /// L lumberjack, R recycling material, S storage, H port, T tree; the campfire counts; the
    /// number of citizens; what else to save first.
    /// </summary>
    public static void Game(string[] rows, string mainData = "", int people = 1, Action before = null)
    {
        Reset();
        before?.Invoke();
        JObject tiles = new JObject();
        for (int y = 0; y < rows.Length; y++)
        {
            for (int x = 0; x < rows[y].Length; x++)
            {
                int type = new[] { 1, 2, 3, 9, 10, 12, 19, 18 }["GWPLRSHT".IndexOf(rows[y][x])];
                tiles[x + "|" + y] = JObject.FromObject(new Tile(x, y, type, 0, 0, type == 18 ? 2 : 0));
            }
        }
        UserDb.Child("tileData").SetRawJsonValueAsync(tiles.ToString());
        UserDb.Child("mainData").SetRawJsonValueAsync("{\"newGame\":false,\"people\":" + people + (mainData == "" ? "" : "," + mainData) + "}");
        Scene("Main");
    }

    public static void Do(string line) { Host.Command(line); }

    public static void Wait(float seconds) { Host.Wait(seconds); }

    /// <summary>A click on tile x|y under the example's camera.</summary>
    public static void Click(int x, int y) { Do("click " + (50 + 100 * x) + " " + (50 + 100 * y)); }

    public static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    public static string Note { get { return Text("NotificationText"); } }

    public static GameObject Tile(int x, int y) { return GameObject.Find("Tile_" + x + "|" + y); }

    public static bool Highlighted(int x, int y) { return Tile(x, y).GetComponent<MeshRenderer>().enabled; }

    public static int Count(Inventory.CollectableItems item, Inventory.InventoryType type = Inventory.InventoryType.Campfire)
    {
        return InventoryData.GetItemCount(type, item);
    }

    public static JToken Saved(string path)
    {
        DataSnapshot s = UserDb.Child(path).GetValueAsync().Result;
        return s.Exists ? JToken.Parse(s.GetRawJsonValue()) : null;
    }
}
