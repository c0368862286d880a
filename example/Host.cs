// The host example's part of the engine: signs in the local user, loads a scene, runs frames and
// turns typed lines into the input the engine would deliver.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Firebase.Auth;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float FrameTime = 0.1f;

    // Where the fingers of the last touch line were.
    private static Vector2[] fingers = new Vector2[0];

    /// <summary>Sets the engine up for one run: data folders, the local user and the scenes.</summary>
    public static void Start(string dataFolder)
    {
        Application.persistentDataPath = dataFolder;
        Application.streamingAssetsPath = Path.Combine(dataFolder, "StreamingAssets");
        Directory.CreateDirectory(Application.streamingAssetsPath);
        FirebaseAuth.DefaultInstance.SignInLocalUser(Environment.GetEnvironmentVariable("GAME_USER_ID") ?? "local-user", "local-user@localhost");
        Scenes.Register();
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds - 1e-4f; t += FrameTime) Engine.RunFrame(FrameTime);
    }

    /// <summary>Runs one typed line; false for quit.</summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, line.StartsWith("press") ? 2 : 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                return false;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return true;
            case "click":
                Input.PressMouse(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "touch":
                float[] points = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                Input.touches = Enumerable.Range(0, points.Length / 2).Select(i => new Vector2(points[2 * i], points[2 * i + 1]))
                    .Select((p, i) => new Touch { position = p, deltaPosition = i < fingers.Length ? p - fingers[i] : new Vector2(0, 0), phase = TouchPhase.Moved }).ToArray();
                fingers = Input.touches.Select(t => t.position).ToArray();
                Engine.RunFrame(FrameTime);
                Input.touches = new Touch[0];
                return true;
            case "press":
                Button button = Find(words[1]).GetComponent<Button>();
                if (button.interactable) button.onClick.Invoke();
                break;
            case "type":
                GameObject target = Find(words[1]);
                string text = words.Length > 2 ? words[2] : "";
                if (target.GetComponent<InputField>() != null) target.GetComponent<InputField>().text = text;
                else target.GetComponent<Text>().text = text;
                break;
            case "choose":
                Find(words[1]).GetComponent<Dropdown>().value = int.Parse(words[2]);
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                return true;
        }
        Engine.RunFrame(FrameTime);
        return true;
    }

    // An active object by its name, or a button by the label it shows.
    private static GameObject Find(string name)
    {
        return GameObject.Find(name)
            ?? Engine.ActiveObjects().FirstOrDefault(g => g.GetComponent<Button>() != null && g.GetComponentInChildren<Text>()?.text == name)
            ?? throw new ArgumentException("no active object named " + name);
    }
}
