// Stand-in for Firebase (app, editor settings, realtime database and sign-in), written from the
// game's calls. The database is one JSON tree in memory; when the setting GAME_DATABASE_FILE names
// a file, the tree is read from it at first use and written back after each change.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Firebase
{
    public class FirebaseApp
    {
        public static FirebaseApp DefaultInstance { get; } = new FirebaseApp();

        internal string databaseUrl, p12FileName, serviceAccountEmail, p12Password;
    }
}

namespace Firebase.Unity.Editor
{
    /// <summary>Keeps the editor settings; they connect nowhere.</summary>
    public static class FirebaseEditorExtensions
    {
        public static void SetEditorDatabaseUrl(this FirebaseApp app, string url) { app.databaseUrl = url; }
        public static void SetEditorP12FileName(this FirebaseApp app, string fileName) { app.p12FileName = fileName; }
        public static void SetEditorServiceAccountEmail(this FirebaseApp app, string email) { app.serviceAccountEmail = email; }
        public static void SetEditorP12Password(this FirebaseApp app, string password) { app.p12Password = password; }
    }
}

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string UserId { get; internal set; }
        public string Email { get; internal set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public FirebaseUser CurrentUser { get; private set; }

        /// <summary>Host-only: signs in one local user (the sign-in scene is not part of the game's code).</summary>
        public void SignInLocalUser(string userId, string email) { CurrentUser = new FirebaseUser { UserId = userId, Email = email }; }
    }
}

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        private static FirebaseDatabase instance;
        internal JObject root;
        private readonly string file;

        private FirebaseDatabase()
        {
            file = Environment.GetEnvironmentVariable("GAME_DATABASE_FILE");
            root = !string.IsNullOrEmpty(file) && File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        public static FirebaseDatabase DefaultInstance { get { return instance ?? (instance = new FirebaseDatabase()); } }

        /// <summary>Host-only: forgets the tree, so the next use starts again from the file or empty.</summary>
        public static void Reset() { instance = null; }

        public DatabaseReference RootReference { get { return new DatabaseReference(this, new string[0]); } }

        public DatabaseReference GetReference(string path) { return new DatabaseReference(this, path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)); }

        internal void Changed()
        {
            if (!string.IsNullOrEmpty(file)) File.WriteAllText(file, root.ToString());
        }
    }

    public class DatabaseReference
    {
        private readonly FirebaseDatabase database;
        private readonly string[] path;

        internal DatabaseReference(FirebaseDatabase database, string[] path)
        {
            this.database = database;
            this.path = path;
        }

        public DatabaseReference Child(string pathString)
        {
            // Keys are split on slashes with no further check, while Firebase rejects paths
            // holding characters such as '.', '#', '$', '[' or ']'.
            return new DatabaseReference(database, path.Concat(pathString.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
        }

        private JToken Find()
        {
            JToken node = database.root;
            foreach (string key in path) node = (node as JObject)?[key];
            return node;
        }

        // Writing null or an empty value removes the node, and parents left empty go with it.
        private Task Write(JToken value)
        {
            lock (database)
            {
                if (path.Length == 0) database.root = value as JObject ?? new JObject();
                else if (value == null || value.Type == JTokenType.Null || (value is JObject o && !o.HasValues)) Remove(database.root, 0);
                else
                {
                    JObject node = database.root;
                    foreach (string key in path.Take(path.Length - 1))
                    {
                        if (!(node[key] is JObject next)) node[key] = next = new JObject();
                        node = next;
                    }
                    node[path[path.Length - 1]] = value;
                }
                database.Changed();
            }
            return Task.CompletedTask;
        }

        private bool Remove(JObject node, int depth)
        {
            if (depth == path.Length - 1) node.Remove(path[depth]);
            else if (node[path[depth]] is JObject child && Remove(child, depth + 1)) node.Remove(path[depth]);
            return !node.HasValues;
        }

        /// <summary>
        /// The returned task is already complete because the write happens in memory at once; in
        /// Firebase the task completes only after the server accepts the write.
        /// </summary>
        public Task SetValueAsync(object value) { return Write(value == null ? null : JToken.FromObject(value)); }

        public Task SetRawJsonValueAsync(string jsonValue) { return Write(string.IsNullOrEmpty(jsonValue) ? null : JToken.Parse(jsonValue)); }

        public Task<DataSnapshot> GetValueAsync()
        {
            // The value is read and deep-copied at once into an already completed task, while
            // Firebase fetches it from the server first.
            lock (database) return Task.FromResult(new DataSnapshot(Find()?.DeepClone()));
        }
    }

    public class DataSnapshot
    {
        private readonly JToken value;

        internal DataSnapshot(JToken value) { this.value = value; }

        public bool Exists { get { return value != null && value.Type != JTokenType.Null; } }

        public string GetRawJsonValue() { return Exists ? value.ToString(Newtonsoft.Json.Formatting.None) : null; }
    }
}
