/*
 * Scene-level tests for the updater, menu, tile selection, throwing items away, input screen,
 * touch camera, scene objects, levels of detail and log-in. Updater tests set the local and remote
 * versions with Versions. For a download they start a local HTTP server, which the updater reaches
 * through GAME_HTTP_BASE, then step frames in RunUpdater until LogIn loads. The other tests load a
 * game with Play.Game and read results from UI text, renderers, transforms and the saved database.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using Firebase.Database;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class SceneTests
{
    private static string Assets { get { return Application.streamingAssetsPath; } }

    /// <summary>
    /// Empties streamingAssets/data, then writes the local version with release date 0101 to
    /// CurrentVersion.json and the newest version with 0202 to the database.
    /// </summary>
    private static void Versions(string current, string newest)
    {
        Reset();
        Directory.CreateDirectory(Path.Combine(Assets, "data"));
        foreach (string file in Directory.GetFiles(Path.Combine(Assets, "data"))) File.Delete(file);
        File.WriteAllText(Path.Combine(Assets, "CurrentVersion.json"), "{\"Version\":\"" + current + "\",\"ReleaseDate\":\"0101\"}");
        Db.Child("currentVersion").SetRawJsonValueAsync("{\"Version\":\"" + newest + "\",\"ReleaseDate\":\"0202\",\"FileSize\":3}");
    }

    [Fact]
    public void UpdaterGoesOnToLogInWhenUpToDate()
    {
        Versions("1.0", "1.0");
        Scene("Updater");
        Assert.Equal("LogIn", SceneManager.GetActiveScene().name);
        Versions("1.0", "1.0");
        // With no currentVersion in the database, the updater still goes on to LogIn.
        Db.Child("currentVersion").SetValueAsync(null);
        Scene("Updater");
        Assert.Equal("LogIn", SceneManager.GetActiveScene().name);
    }

    // Serves the package slowly from this machine, or answers 404.
    private static (HttpListener, string) Server(bool found)
    {
        // Binding port 0 makes the system pick a free loopback port, which is released for
        // HttpListener to take.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        var listener = new HttpListener();
        string baseUrl = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        new Thread(() =>
        {
            HttpListenerContext context = listener.GetContext();
            // The one request served must ask for the newest version and date as
            // /releases/download/v1.1/1.1_0202.apk.
            Assert.Equal("/releases/download/v1.1/1.1_0202.apk", context.Request.Url.AbsolutePath);
            context.Response.StatusCode = found ? 200 : 404;
            // Three 1000-byte chunks 200 ms apart arrive slowly enough to be seen mid-download. A
            // 404 sends no body.
            for (int i = 0; found && i < 3; i++)
            {
                context.Response.OutputStream.Write(new byte[1000]);
                context.Response.OutputStream.Flush();
                Thread.Sleep(200);
            }
            context.Response.Close();
        }).Start();
        // Reset clears this variable again for later tests.
        Environment.SetEnvironmentVariable("GAME_HTTP_BASE", baseUrl);
        return (listener, baseUrl);
    }

    private static (Text, float) RunUpdater()
    {
        Scene("Updater");
        Text debug = GameObject.Find("DebugText").GetComponent<Text>();
        Slider slider = GameObject.Find("DownloadSlider").GetComponent<Slider>();
        float moved = 0;
        // Runs at most 500 frames of 0.02 seconds with 20 ms real sleeps so the download can
        // progress. moved keeps the last slider value strictly between 0 and maxValue.
        for (int i = 0; i < 500 && SceneManager.GetActiveScene().name == "Updater"; i++)
        {
            Engine.RunFrame(0.02f);
            if (slider.value > 0 && slider.value < slider.maxValue) moved = slider.value;
            Thread.Sleep(20);
        }
        // Each run, whether it succeeds or fails, must end in LogIn.
        Assert.Equal("LogIn", SceneManager.GetActiveScene().name);
        return (debug, moved);
    }

    [Fact]
    public void UpdaterDownloadsANewerVersion()
    {
        Versions("1.0", "1.1");
        (HttpListener listener, _) = Server(true);
        (Text debug, float moved) = RunUpdater();
        listener.Stop();
        // 3 chunks of 1000 bytes make the 3000-byte package.
        Assert.Equal(3000, new FileInfo(Path.Combine(Assets, "data", "1.1_0202.apk")).Length);
        // A value from 1 to 2999 shows the slider was caught partway through.
        Assert.InRange(moved, 1, 2999);
        // The install goes through the Java bridge, whose constructor throws off Android. The
        // error is shown, the scene still moves on, and the local version stays 1.0.
        Assert.StartsWith("Error: Java classes are only available on Android", debug.text);
        Assert.Contains("\"Version\":\"1.0\"", File.ReadAllText(Path.Combine(Assets, "CurrentVersion.json")));
    }

    [Fact]
    public void UpdaterShowsADownloadError()
    {
        Versions("1.0", "1.1");
        (HttpListener listener, _) = Server(false);
        (Text debug, _) = RunUpdater();
        listener.Stop();
        // The 404 status line becomes the error, and no package file is kept.
        Assert.Equal("Error: HTTP/1.1 404 Not Found", debug.text);
        Assert.False(File.Exists(Path.Combine(Assets, "data", "1.1_0202.apk")));
        Assert.Contains("\"Version\":\"1.0\"", File.ReadAllText(Path.Combine(Assets, "CurrentVersion.json")));
    }

    [Fact]
    public void CertificateValidatorRefusesAnUntrustedCertificate()
    {
        using RSA key = RSA.Create(2048);
        var request = new CertificateRequest("CN=nobody.example", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        // The certificate is valid from yesterday to tomorrow, so a refusal cannot come from its
        // dates.
        X509Certificate2 certificate = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(1));
        // ValidateCertificate is private, so it is called by reflection with the raw DER bytes.
        MethodInfo validate = typeof(CertificateValidator).GetMethod("ValidateCertificate", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.False((bool)validate.Invoke(new CertificateValidator(), new object[] { certificate.RawData }));
    }

    [Fact]
    public void MenuPrunesOldPackagesRestartsAndPlays()
    {
        Versions("1.0", "1.0");
        File.WriteAllText(Path.Combine(Assets, "data", "1.0_0101.apk"), "now");
        // 1.0_0101.apk matches the local version and date, and 0.9_1201.apk does not; loading Menu
        // deletes the second.
        File.WriteAllText(Path.Combine(Assets, "data", "0.9_1201.apk"), "old");
        UserDb.Child("mainData/sticks").SetValueAsync(7);
        UserDb.Child("tileData/0|0").SetRawJsonValueAsync("{\"x\":0}");
        PlayerPrefs.SetString("StartDate1", "x");
        Scene("Menu");
        Assert.Equal(new[] { "1.0_0101.apk" }, Directory.GetFiles(Path.Combine(Assets, "data")).Select(Path.GetFileName));
        Do("press RequestRestart");
        Assert.NotNull(GameObject.Find("RequestPanel"));
        Do("press Cancel");
        Assert.Null(GameObject.Find("RequestPanel"));
        Do("press RequestRestart");
        // Restart resets sticks, sets newGame, deletes tileData, writes person1 and removes the
        // StartDate1 preference.
        Do("press Restart");
        Assert.Equal(0, (int)Saved("mainData/sticks"));
        Assert.True((bool)Saved("mainData/newGame"));
        Assert.Null(Saved("tileData"));
        Assert.Equal(1, (int)Saved("peopleInfo/person1/personId"));
        Assert.False(PlayerPrefs.HasKey("StartDate1"));
        Do("press Play");
        Assert.Equal("Main", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClickingTilesSelectsThemAndTheirNeighbours()
    {
        // Tree 0|0, lumberjacks 1|0 and 2|2, recycling material 1|1 and 3|0, storages 0|2 and 2|3,
        // paths 1|2 and 1|3, port 0|3.
        Game(new[] { "TLGR", "GRGG", "SPLG", "HPSG" });
        Click(2, 0);
        Assert.Equal(("Grass", "2", "0"), (Text("SelectedTileType"), Text("SelectedTileX"), Text("SelectedTileY")));
        Assert.Same(GameObject.Find("Game Manager").GetComponent<MouseManager>().TileIcons[0], GameObject.Find("SelectedTileImage").GetComponent<Image>().sprite);
        Assert.True(Highlighted(2, 0));
        // Clicking the selected tile again clears its highlight.
        Click(2, 0);
        Assert.False(Highlighted(2, 0));

        Click(1, 0);
        // The lumberjack highlights neighbours 0|0 and 1|1 but not 3|0, two columns away.
        Assert.Equal(new[] { true, true, false }, new[] { Highlighted(0, 0), Highlighted(1, 1), Highlighted(3, 0) });
        Assert.Equal("LumberjackSelection", Tile(0, 0).GetComponent<MeshRenderer>().material.name);
        // The storage reaches the lumberjack 2|2 over the path 1|2.
        Click(0, 2);
        Assert.Equal("ProductionTileSelection", Tile(2, 2).GetComponent<MeshRenderer>().material.name);
        Assert.True(Highlighted(2, 2));
        Click(0, 3);
        Do("press PortClose");
        Assert.True(Highlighted(2, 3));
        Assert.Equal("ProductionTileSelection", Tile(0, 2).GetComponent<MeshRenderer>().material.name);
        // 790 lies past the last column's centre at 350, so the click hits no tile and clears
        // every highlight.
        Do("click 790 590");
        Assert.Empty(Engine.ActiveObjects().Where(g => g.name.StartsWith("Tile_") && g.GetComponent<MeshRenderer>().enabled));
    }

    [Fact]
    public void ThrowingItemsAwayNeedsAnAmountAndAgreement()
    {
        Game(new[] { "GG" }, "\"sticks\":5");
        Do("press ThrowCampfire");
        // Empty, 0 and non-numeric amounts are each refused before any agreement is asked.
        Do("press ThrowButton");
        Assert.Equal("You must enter an item amount in order to remove items from the inventory.", Note);
        Do("type ThrowAmount 0");
        Do("press ThrowButton");
        Assert.Equal("Your must enter an amount > 0.", Note);
        Do("type ThrowAmount x");
        Do("press ThrowButton");
        Assert.Equal("Your must enter an amount > 0.", Note);
        Do("type ThrowAmount 2");
        Do("press ThrowButton");
        Assert.Equal("There is now way to get these items back", Text("AgreementText"));
        // Decline keeps all 5 sticks. The same amount then needs Accept to remove 2.
        Do("press Decline");
        Assert.Equal(5, Count(Inventory.CollectableItems.Sticks));
        Do("press ThrowButton");
        Do("press Accept");
        Assert.Null(GameObject.Find("AgreementPanel"));
        Assert.Equal(3, Count(Inventory.CollectableItems.Sticks));
        Assert.Equal(3, (int)Saved("mainData/sticks"));
        Assert.Equal("You removed 2 Sticks from the Campfire inventory.", Note);
        Do("type ThrowAmount 3");
        Do("press ThrowButton");
        Do("press Accept");
        Manager.AddItemToInventory(Inventory.InventoryType.Campfire, Inventory.CollectableItems.Sticks, 1);
        // After all sticks are thrown away, one added stick makes the first campfire icon fully
        // opaque again.
        Assert.Equal(1, GameObject.Find("CampfireInventoryIcon0").GetComponent<Image>().color.a);
    }

    [Fact]
    public void InputScreenHandsOnTheTypedText()
    {
        Game(new[] { "GG" });
        string typed = null;
        // Accept hands the typed text to the callback and closes the panel.
        InputScreen.ShowInputScreen("Your village's name?", "Village", text => typed = text);
        Assert.Equal(("Your village's name?", "Village"), (Text("InputText"), Text("InputFieldText")));
        Do("type InputField Lakeside");
        Do("press InputAccept");
        Assert.Equal("Lakeside", typed);
        Assert.Null(GameObject.Find("InputPanel"));
    }

    [Fact]
    public void TouchesPanZoomAndTurn()
    {
        Game(new[] { "GG" });
        Transform camera = GameObject.Find("Main Camera").transform, floor = GameObject.Find("Floor").transform;
        Do("touch 400 300");
        // A one-finger drag 100 pixels left moves the camera to x 9. A bare touch ends the
        // gesture.
        Do("touch 300 300");
        Assert.Equal(9, camera.position.x, 3);
        Do("touch");
        Do("touch 300 300 500 300");
        // Fingers spreading from 200 to 400 pixels apart set the orthographic size to 3 and the
        // floor's z to 200.
        Do("touch 200 300 600 300");
        Assert.Equal(3, camera.GetComponent<Camera>().orthographicSize, 3);
        Assert.Equal(200, floor.position.z, 3);
        // Turning the pair from horizontal to vertical gives the camera 90 degrees about y and the
        // floor 360 − 90·π/2 ≈ 218.6 about z.
        Do("touch 400 200 400 400");
        Assert.Equal(90, camera.localRotation.eulerAngles.y, 1);
        Assert.Equal(360 - 90 * Mathf.PI / 2, floor.rotation.eulerAngles.z, 1);
        Do("touch");
    }

    [Fact]
    public void SceneObjectsFollowTheirRules()
    {
        Game(new[] { "GG" });
        Transform sun = GameObject.Find("Sun").transform;
        float day = sun.rotation.eulerAngles.x;
        Wait(1);
        // The sun gains 1 degree in a second from its start, but 10 degrees from 300.
        Assert.Equal(day + 1, sun.rotation.eulerAngles.x, 1);
        sun.rotation = Quaternion.Euler(300, 0, 0);
        Wait(1);
        Assert.Equal(310, sun.rotation.eulerAngles.x, 1);
        Transform campfire = GameObject.Find("Campfire").transform;
        Vector3 toCamera = (GameObject.Find("Main Camera").transform.position - campfire.position).normalized;
        // A dot product of 1 means the campfire faces the camera.
        Assert.Equal(1, Vector3.Dot(campfire.forward, toCamera), 3);
        Assert.Equal(new Vector3(800 * 0.614f, 600 * 0.614f * 0.85f, 0.01f), GameObject.Find("Floor").transform.localScale);
    }

    [Fact]
    public void LevelsOfDetailTakeTheDistancesFromTheDatabase()
    {
        Game(new[] { "GG" });
        LODGroup lods = Tile(0, 0).GetComponentInChildren<LODGroup>();
        // Without database distances the transitions are 0.05 and 0.01, and forcedLevel −1 forces
        // no level. After lodDistances is saved and Main reloads, its first two values are used.
        Assert.Equal(new[] { 0.05f, 0.01f }, lods.GetLODs().Select(l => l.screenRelativeTransitionHeight));
        Assert.Equal(-1, lods.forcedLevel);
        Db.Child("lodDistances").SetRawJsonValueAsync("[0.3,0.1,0,0,0,0,0,0,0]");
        Scene("Main");
        Assert.Equal(new[] { 0.3f, 0.1f }, Tile(0, 0).GetComponentInChildren<LODGroup>().GetLODs().Select(l => l.screenRelativeTransitionHeight));
    }

    [Fact]
    public void LogInTestConnectsAndReadsTheUser()
    {
        Reset();
        FirebaseGoogleLogInTEST logIn = new GameObject("LogIn").AddComponent<FirebaseGoogleLogInTEST>();
        Engine.RunFrame(0.1f);
        // One frame sets the private reference field. SendData then passes as long as it does not
        // throw.
        Assert.NotNull(typeof(FirebaseGoogleLogInTEST).GetField("reference", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(logIn));
        logIn.SendData();
    }
}
