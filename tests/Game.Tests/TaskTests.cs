/*
 * Checks the timed collect sticks task, both when started by hand and when resumed from a saved
 * person record whose start date lies in the past.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;
using static Inventory;
using static Play;

public class TaskTests
{
    private static readonly string[] Field = { "GGGG", "GGGG" };

    [Fact]
    public void TimerRunsTheTaskTimeAndCallsTheNextStepOnce()
    {
        Game(Field);
        Click(1, 1);
        Do("press MenuButton");
        Do("press collect sticks");
        // The task ends between 29 and 31 seconds and yields 2 sticks; the later 60 second wait
        // shows it pays out only once.
        Wait(29);
        Assert.Equal("collecting sticks", Text("TaskName"));
        Assert.Equal(0, Count(CollectableItems.Sticks));
        Wait(2);
        Assert.Equal(2, Count(CollectableItems.Sticks));
        Assert.Null(GameObject.Find("Person1"));
        Wait(60);
        Assert.Equal(2, Count(CollectableItems.Sticks));
        Assert.Equal(0, Manager.busyPeople);
    }

    private static void Resume(int secondsAgo)
    {
        Game(Field, before: () =>
        {
            UserDb.Child("peopleInfo").Child("person1").SetRawJsonValueAsync(JsonUtility.ToJson(new People(true, true, 1, 1, 1, 1, 0, 0, 0, 1, 0, 0, 0, 0, "Anna", false)));
            // The start date is written in round-trip format, secondsAgo before now, so the
            // resumed task counts its time from it.
            PlayerPrefs.SetString("StartDate1", DateTime.Now.AddSeconds(-secondsAgo).ToString("o", CultureInfo.InvariantCulture));
        });
    }

    [Fact]
    public void ResumedTaskRunsOnlyTheTimeLeft()
    {
        Resume(20);
        // 20 plus 8 is 28 seconds, still short of the end; 3 more passes it.
        Wait(8);
        Assert.Equal(0, Count(CollectableItems.Sticks));
        Wait(3);
        Assert.Equal(2, Count(CollectableItems.Sticks));
    }

    [Fact]
    public void ResumedTaskWhoseTimeIsUpGoesStraightOn()
    {
        Resume(100);
        Wait(0.5f);
        Assert.Equal(2, Count(CollectableItems.Sticks));
        // Finishing must also save the person as no longer working.
        Assert.False((bool)Saved("peopleInfo/person1/working"));
    }
}
