/*
 * Abstract task whose start runs the shared setup, then moves toward the person's stored tile
 * coordinates, passing NextTileStart to MoveTo as a callback.
 */
using UnityEngine;

public abstract class NextTileTask : Task
{

    public NextTileTask(Main.Player player, People people, int taskNumber) : base(player, people, taskNumber)
    {
    }

    public override void StartTask()
    {
        Debug.Log("starting task");
        StartSetUp();

        MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, NextTileStart);
    }

    public abstract void NextTileStartFunc();

    private void NextTileStart()
    {

    }
}
