/*
 * Menu controller that resets a player's saved game in the Firebase realtime database and switches
 * to the main scene. Start caches the user's id and email from User, configures the database and
 * removes downloaded update files. Restart must come after Start, because it builds every path
 * from the cached userId and the stored root reference. Toggling the confirmation panel and
 * loading the scene are independent of the database.
 */
using UnityEngine;
using Firebase;
using Firebase.Database;
using Firebase.Unity.Editor;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;

public class SwitchScene : MonoBehaviour
{
    public GameObject requestPanel;

    private string userId;
    private string email;

    private DatabaseReference reference;

    /// <summary>
    /// Runs once when the component starts, so userId and reference are set before any button
    /// handler can use them.
    /// </summary>
    private void Start()
    {
        userId = User.UserId;
        email = User.Email;

        // Set up the Editor before calling into the realtime database.
        FirebaseApp.DefaultInstance.SetEditorDatabaseUrl("https://YOUR_PROJECT_ID.firebaseio.com/");
        FirebaseApp.DefaultInstance.SetEditorP12FileName("YOUR_P12_FILE.p12");
        FirebaseApp.DefaultInstance.SetEditorServiceAccountEmail("YOUR_SERVICE_ACCOUNT@YOUR_PROJECT_ID.iam.gserviceaccount.com");
        FirebaseApp.DefaultInstance.SetEditorP12Password("YOUR_P12_PASSWORD");

        // Every write in Restart goes through this root reference.
        reference = FirebaseDatabase.DefaultInstance.RootReference;

        // Runs on each start, pruning the data folder down to the current version's file.
        DeleteOldVersions();
    }

    /// <summary>
    /// Property-based shape of a saved game's main values; neither Restart nor any other code here
    /// reads or writes it.
    /// </summary>
    public class MainJson
    {
        public bool NewGame { get; set; }
        public int Seed { get; set; }
        public int Money { get; set; }
        public int People { get; set; }
        public int SizeX { get; set; }
        public int SizeY { get; set; }
        public int MinX { get; set; }
        public int MinY { get; set; }
        public int Berries { get; set; }
        public int Sticks { get; set; }
        public int Leaves { get; set; }
        public int Mushrooms { get; set; }
        public int Apples { get; set; }
        public int WoodLogs { get; set; }
        public string PlayerName { get; set; }
    }

    public void SwitchToMainScene()
    {
        SceneManager.LoadScene("Main");
    }

    public void ActivateRequestPanel() 
    {
        requestPanel.SetActive(true);
    }

    public void DectivateRequestPanel() 
    {
        requestPanel.SetActive(false);
    }

   
    /// <summary>
    /// Resets the user's save to a new-game state with 500 money, one person and zero of each
    /// resource. None of the returned write tasks are awaited, so the method returns before the
    /// writes complete.
    /// </summary>
    public void Restart() 
    {
        requestPanel.SetActive(false);
        // Clears every locally stored preference, not just keys for this user.
        PlayerPrefs.DeleteAll();

        Debug.Log("[SwitchScene] userId = " + userId + " | email = " + email);

        reference.Child("users").Child(userId).Child("mainData").Child("newGame").SetValueAsync(true);

        reference.Child("users").Child(userId).Child("mainData").Child("money").SetValueAsync(500);
        reference.Child("users").Child(userId).Child("mainData").Child("people").SetValueAsync(1);

        reference.Child("users").Child(userId).Child("mainData").Child("berries").SetValueAsync(0);
        reference.Child("users").Child(userId).Child("mainData").Child("sticks").SetValueAsync(0);
        reference.Child("users").Child(userId).Child("mainData").Child("leaves").SetValueAsync(0);
        reference.Child("users").Child(userId).Child("mainData").Child("mushrooms").SetValueAsync(0);
        reference.Child("users").Child(userId).Child("mainData").Child("apples").SetValueAsync(0);
        reference.Child("users").Child(userId).Child("mainData").Child("woodLogs").SetValueAsync(0);

        reference.Child("users").Child(userId).Child("tileData").SetRawJsonValueAsync("");
        reference.Child("users").Child(userId).Child("lumberjackStorage").SetRawJsonValueAsync("");

        // All five mission flags start false.
        MissionData missionData = new MissionData(false, false, false, false, false);
        string missionData_json = JsonUtility.ToJson(missionData);
        reference.Child("users").Child(userId).Child("missionData").SetRawJsonValueAsync(missionData_json);

        reference.Child("users").Child(userId).Child("peopleInfo").SetRawJsonValueAsync("");
        // person1 is the only person written back under peopleInfo after the reset.
        People person1 = new People(false, false, 0, 0, 0, 0, 0, 0, 0, 1, 0, 0, 0, 0, "", true);
        // Must run before serialization so that the generated name is included in the stored JSON.
        person1.SetRandomPeopleName();
        string person1_json = JsonUtility.ToJson(person1);
        reference.Child("users").Child(userId).Child("peopleInfo").Child("person1").SetRawJsonValueAsync(person1_json);
    }

    /// <summary>
    /// Reads the installed version's descriptor from the same platform-dependent root that
    /// DeleteOldVersions uses.
    /// </summary>
    private AutoUpdater.NewestVersion GetCurrentVersion()
    {
        string path = "";

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Application.persistentDataPath + "/CurrentVersion.json";
        }
        else {
            path = Application.streamingAssetsPath + "/CurrentVersion.json";
        }

        return Newtonsoft.Json.JsonConvert.DeserializeObject<AutoUpdater.NewestVersion>(File.ReadAllText(path));
    }

    /// <summary>
    /// Keeps only the file matching the installed version and deletes everything else in the data
    /// folder. GetCurrentVersion is only called when that folder exists.
    /// </summary>
    private void DeleteOldVersions()
    {
        string path = "";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            path = Path.Combine(Application.persistentDataPath, "data");
        }
        else
        {
            path = Path.Combine(Application.streamingAssetsPath, "data");
        }

        if (Directory.Exists(path))
        {
            // Delete Old Versions
            DirectoryInfo directoryInfo = new DirectoryInfo(path);
            var files = directoryInfo.GetFiles("*.*");

            var currentVersion = GetCurrentVersion();

            foreach (var file in files) 
            {
                // The kept name is built as Version + "_" + ReleaseDate + ".apk", so Version "1.2"
                // with ReleaseDate "x" keeps only "1.2_x.apk". The comparison is case-sensitive,
                // and files with any other name or extension are deleted.
                if (!file.Name.Equals(currentVersion.Version + "_" + currentVersion.ReleaseDate + ".apk")) 
                {
                    File.Delete(path + "/" + file.Name);
                }
            }

        }
    }
}
