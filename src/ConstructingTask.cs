/*
 * Runs a build job on the person's own tile. On arrival the tile is swapped to the configured type
 * and build if it differs, and a timer runs. FinishedWorkingGathering then walks the person to the
 * return point while swapping the tile to the person's stored newTileType and newTileBuild rather
 * than this task's values.
 */
using static Main;
using UnityEngine;

public class ConstructingTask : Task
{
    private int taskTime;
    private string taskName;
    private int tileType, tileBuild;

    //calling the parent's constructor
    protected ConstructingTask(Main.Player player, People people, int taskNumber, int taskTime, string taskName, int tileType, int tileBuild) : base(player, people, taskNumber)
    {
        this.taskTime = taskTime;
        this.taskName = taskName;
        this.tileType = tileType;
        this.tileBuild = tileBuild;
    }

    //base task functions

    //start
    public override void StartTask()
    {
        StartSetUp();
        MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, StartWorking);
    }

    private void StartWorking()
    {
        //sets the tile to the constructed tile if it is different
        Tile currentData = Main.GetDataFromFile(GetPeople().peoplexPos, GetPeople().peopleyPos);
        if (currentData.tileType != tileType || currentData.buildType != tileBuild)
        {
            // Rotation is a random integer from 0 to 3 and info a random index below the count of
            // info entries for the type.
            main.FastSwapping(GetPeople().peoplexPos, GetPeople().peopleyPos, tileType, tileBuild, Random.Range(0, 4), Random.Range(0, Main.infoDataList[tileType].Count));
        }
        StartTimer(taskTime, taskName, FinishedWorking);
    }

    private void FinishedWorking()
    {
        FinishedWorkingGathering(EndTask);
    }

    private void EndTask()
    {
        // ReturnedToOrigin resets the person, frees the tile and hides its mesh.
        ReturnedToOrigin();
    }
}
