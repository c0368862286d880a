using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Remembers when each person started working, so a task resumed after a pause only runs the time
/// that is left.
/// </summary>
public class TimeMaster : MonoBehaviour
{
    public static TimeMaster instance;

    private void Awake()
    {
        instance = this;
    }

    //seconds since the saved start date of the person, 0 when there is none
    public float CheckDate(int personId)
    {
        string saved = PlayerPrefs.GetString("StartDate" + personId);
        if (saved == "")
        {
            return 0;
        }
        return (float)(DateTime.Now - DateTime.Parse(saved, CultureInfo.InvariantCulture)).TotalSeconds;
    }

    public void SaveDate(int personId)
    {
        PlayerPrefs.SetString("StartDate" + personId, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
    }
}
