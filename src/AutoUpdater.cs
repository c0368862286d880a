/*
 * Checks a Firebase Realtime Database entry for the newest release and, if it differs from the
 * locally saved version, downloads the APK and hands it to the Android package installer. Start
 * sets the editor database settings, loads or creates CurrentVersion.json into currentVersion,
 * then queries the database; the continuation runs on Unity's synchronization context, so it may
 * touch UI and start coroutines. DownloadFile streams the file to disk while driving the slider,
 * and InstallApp launches the install intent and records the new version only on success. Each
 * outcome, whether up to date, failed or installed, ends by loading the LogIn scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Firebase.Database;
using Firebase.Unity.Editor;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class AutoUpdater : MonoBehaviour
{
    public Text debugText;
    public Text currentVersionText;
    public Text newestVersionText;
    public Slider slider;
    /// <summary>
    /// Loaded from CurrentVersion.json by GetCurrentVersion; a blank Version means no version has
    /// been recorded yet.
    /// </summary>
    private NewestVersion currentVersion;
    /// <summary>
    /// Set from the database entry; DownloadFile and InstallApp read it, so they can run only after
    /// the query succeeded.
    /// </summary>
    private NewestVersion newestVersion;

    /// <summary>
    /// Shape of both the database entry and the local JSON file; FileSize is read in thousands of
    /// bytes, as the slider scaling in DownloadFile shows.
    /// </summary>
    public class NewestVersion
    {
        public string Version { get; set; }
        public string ReleaseDate { get; set; }
        public int FileSize { get; set; }
    }

    private void Start()
    {
        FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance, "https://YOUR-PROJECT-ID.firebaseio.com/");
        FirebaseEditorExtensions.SetEditorP12FileName(Firebase.FirebaseApp.DefaultInstance, "YOUR-P12-FILE.p12");
        FirebaseEditorExtensions.SetEditorServiceAccountEmail(Firebase.FirebaseApp.DefaultInstance, "YOUR-SERVICE-ACCOUNT@YOUR-PROJECT-ID.iam.gserviceaccount.com");
        FirebaseEditorExtensions.SetEditorP12Password(Firebase.FirebaseApp.DefaultInstance, "YOUR-P12-PASSWORD");
        
        // Must run before the query so that currentVersion is set by the time the continuation
        // compares versions.
        GetCurrentVersion();
        DownloadNewestVerionLog();
    }

    /// <summary>
    /// Downloads the newest version log
    /// </summary>
    private void DownloadNewestVerionLog()
    {
        FirebaseDatabase.DefaultInstance.GetReference("currentVersion").GetValueAsync().ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                // A failed query skips the update and goes straight to the login scene.
                Debug.LogError(task.Exception.Message);
                SceneManager.LoadScene("LogIn");
            }
            else if (task.Result.Exists)
            {
                newestVersion = JsonConvert.DeserializeObject<NewestVersion>(task.Result.GetRawJsonValue());
                newestVersionText.text = "newest version: v" + newestVersion.Version;
                // Any difference triggers a download, not only a newer release; a saved 1.3
                // against a database 1.2 still downloads 1.2.
                if (currentVersion.Version != newestVersion.Version)
                {
                    debugText.text = "Current version is outdated. Started installing the newest version";
                    StartCoroutine(DownloadFile());
                }
                else
                {
                    SceneManager.LoadScene("LogIn");
                }
            }
            else
            {
                SceneManager.LoadScene("LogIn");
            }
        }, TaskScheduler.FromCurrentSynchronizationContext());
    }

    /// <summary>
    /// Downloads the newest version if the current version and the newest version differ
    /// </summary>
    /// <returns></returns>
    private IEnumerator DownloadFile()
    {
        // The URL and the saved file name both join Version and ReleaseDate, so Version 1.2 gives
        // .../v1.2/1.2_<ReleaseDate>.apk.
        string url = "https://downloads.example/releases/download/v" + newestVersion.Version + "/" + newestVersion.Version + "_" + newestVersion.ReleaseDate + ".apk";
        Debug.Log("url = " + url);

        //setting certificatehandler
        UnityWebRequest uwr = new UnityWebRequest(url, "GET");
        // Replaces the default certificate check with CertificateValidator's chain build.
        uwr.certificateHandler = new CertificateValidator();
        
        string path = "";
        //setting filepath
        if (Application.platform == RuntimePlatform.Android)
        {
            // On Android the APK goes under persistentDataPath, the per-app writable folder;
            // elsewhere it goes under streamingAssetsPath.
            path = Path.Combine(Application.persistentDataPath, "data");
        }
        else
        {
            path = Path.Combine(Application.streamingAssetsPath, "data");   
        }
        path = Path.Combine(path, newestVersion.Version + "_" + newestVersion.ReleaseDate + ".apk");

        //creating path if it does not exist
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            // The folder has to exist before DownloadHandlerFile opens the path for writing.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            debugText.text = "created dir";
        }

        //setting download handler
        uwr.downloadHandler = new DownloadHandlerFile(path);
        
        //setting up debug text
        debugText.text = "downloading";
        
        //start downloading
        uwr.SendWebRequest();

        //updating slider
        slider.maxValue = newestVersion.FileSize * 1000;
        // Polls once per frame; since the slider maximum is FileSize*1000, a FileSize of 2500
        // fills the bar at 2,500,000 downloaded bytes.
        while(!uwr.isDone)
        {
            slider.value = uwr.downloadedBytes;
            yield return null;
        }

        //checking for errors
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError(uwr.error);
            debugText.text = "Error: " + uwr.error;
            // Removes any partly written file before returning to the login scene.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            SceneManager.LoadScene("LogIn");
            yield break;
        }
        else
        {
            Debug.Log("File successfully downloaded and saved to " + path);
            debugText.text = "successful download";
        }

        //installing the newest version
        InstallApp(path);
    }

    /// <summary>
    /// Builds an ACTION_VIEW intent for the APK through Unity's Java bridge, using a FileProvider
    /// content URI under the authority "&lt;package name&gt;.fileprovider", which has to match a
    /// provider declared for the app. Returns false if any Java call throws.
    /// </summary>
    private bool InstallApp(string apkPath)
    {
        var result = true;
        debugText.text = "Installing App";
        try
        {
            AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
     
            AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
            string fileProvider = context.Call<string>("getPackageName") + ".fileprovider";
            
            AndroidJavaClass intentObject = new AndroidJavaClass("android.content.Intent");
            string action = intentObject.GetStatic<string>("ACTION_VIEW");
            AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", action);
            
            int FLAG_ACTIVITY_NEW_TASK = intentObject.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            int FLAG_GRANT_READ_URI_PERMISSION = intentObject.GetStatic<int>("FLAG_GRANT_READ_URI_PERMISSION");
     
            AndroidJavaObject fileObject = new AndroidJavaObject("java.io.File", apkPath);
            AndroidJavaClass fileProviderClass = new AndroidJavaClass("android.support.v4.content.FileProvider");
            AndroidJavaObject uri = fileProviderClass.CallStatic<AndroidJavaObject>("getUriForFile", context, fileProvider, fileObject);
     
            intent.Call<AndroidJavaObject>("setDataAndType", uri, "application/vnd.android.package-archive");
            intent.Call<AndroidJavaObject>("addFlags", FLAG_ACTIVITY_NEW_TASK);
            // The read grant lets the receiving installer open the content URI.
            intent.Call<AndroidJavaObject>("addFlags", FLAG_GRANT_READ_URI_PERMISSION);
     
            currentActivity.Call("startActivity", intent);
            debugText.text = "Success";
        }
        catch (Exception e)
        {
            debugText.text = "Error: " + e.Message;
            result = false;
        }
        //only an installed version counts as current, so a failed install is tried again
        if (result)
        {
            SaveCurrentVersion(newestVersion);
        }
        // Runs whether or not the install started, so a failure still leads to the login screen.
        SceneManager.LoadScene("LogIn");
        return result;
    }

    /// <summary>
    /// Reads the current version out of the json file
    /// </summary>
    private void GetCurrentVersion()
    {
        // Uses the same platform split as SaveCurrentVersion, so both methods read and write one
        // file.
        string path = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/CurrentVersion.json";
        }
        else
        {
            path = Application.streamingAssetsPath + "/CurrentVersion.json";
        }

        if (!File.Exists(path))
        {
            // On the first run, writes a record with blank fields so the file exists from then on;
            // the label below stays unset while Version is blank.
            NewestVersion currentVersion = new NewestVersion
            {
                Version = "",
                ReleaseDate = ""
            };

            string json = JsonConvert.SerializeObject(currentVersion);
            File.WriteAllText(path, json);
            this.currentVersion = currentVersion;
        }
        else
        {
            this.currentVersion = JsonConvert.DeserializeObject<NewestVersion>(File.ReadAllText(path));
        }

        if (this.currentVersion.Version != "")
        {
            currentVersionText.text = "current version: v" + this.currentVersion.Version;
        }
    }

    /// <summary>
    /// Saves the current version in the storage
    /// </summary>
    /// <param name="version"></param>
    private void SaveCurrentVersion(NewestVersion version)
    {
        string path = "";
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.persistentDataPath + "/CurrentVersion.json";
        }
        else
        {
            path = Application.streamingAssetsPath + "/CurrentVersion.json";
        }
        // Overwrites the whole file with the given record.
        File.WriteAllText(path, JsonConvert.SerializeObject(version));
    }
}
