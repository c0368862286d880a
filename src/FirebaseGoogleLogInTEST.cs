/*
 * On Start, sets the editor database URL for the default Firebase app and caches the root
 * reference; SendData only reads the current user and discards it.
 */
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using UnityEngine.UI;

public class FirebaseGoogleLogInTEST : MonoBehaviour
{
    private DatabaseReference reference;

    private void Start()
    {
        // Set app reference
        Firebase.Unity.Editor.FirebaseEditorExtensions.SetEditorDatabaseUrl(Firebase.FirebaseApp.DefaultInstance
            , "https://game-database.example/");
        // Taken after the URL is set, so the default database instance is created for that URL.
        reference = FirebaseDatabase.DefaultInstance.RootReference;
    }

    public void SendData()
    {
        _ = FirebaseAuth.DefaultInstance.CurrentUser;
    }
}
