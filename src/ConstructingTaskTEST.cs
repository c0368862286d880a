/*
 * Sets up one construction job for a single person. The constructor picks a duration and a land or
 * water site kind from the person's pending tile type and build. StartTask walks the person to
 * their position. On arrival the tile becomes a construction site of that kind and a timer runs
 * for the chosen seconds. The gathering finish path and the return to origin then close the task.
 */
using UnityEngine;

public class ConstructingTaskTEST : Task
{
	private enum ConstructionType { Land, Water}
	private int taskTime;
	private ConstructionType constructionType;

	public ConstructingTaskTEST(Main.Player player, People people) : base(player, people, 14)
	{
		Debug.Log("construction task, tileType: " + people.newTileType + ", buildType: " + people.newTileBuild);
		// Each case sets taskTime in seconds. For example, a Lumberjack with newTileBuild 0 takes
		// 150 and any other build takes 300, while a Port always takes 420 on water. An unmatched
		// type leaves taskTime at 0 and constructionType at Land, its default.
		switch (people.newTileType)
		{
			case (int)Main.TileType.Lumberjack:
				constructionType = ConstructionType.Land;
				if (people.newTileBuild == 0) taskTime = 150;
				else taskTime = 300;
				break;
			case (int)Main.TileType.ProductionTile:
				constructionType = ConstructionType.Land;
				if (people.newTileBuild == 0) taskTime = 240;
				else taskTime = 360;
				break;
			case (int)Main.TileType.SleepingPlace:
				constructionType = ConstructionType.Land;
				if (people.newTileBuild == 0) taskTime = 240;
				else taskTime = 420;
				break;
			case (int)Main.TileType.Port:
				constructionType = ConstructionType.Water;
				taskTime = 420;
				break;
			default:
				Main.notification.SendNotification(NotificationController.NotificationType.Error, "This construction task has not yet been properly equipped. A developer never makes mistakes. :D");
				Debug.LogError("The setup of this construction task ist missing");
				break;
		}
	}

	public override void StartTask()
	{
		StartSetUp();
		MoveTo(GetPeople().peoplexPos, GetPeople().peopleyPos, StartWorking);
	}

	private void StartWorking()
	{
		Tile tileData = Main.GetDataFromFile(GetPeople().peoplexPos, GetPeople().peopleyPos);
		// The tile becomes a construction site with the matching build type only if not already so,
		// keeping an existing site's rotation and info.
		if (tileData.tileType != (int)Main.TileType.ConstructionSite || tileData.buildType != (int)constructionType) main.FastSwapping(GetPeople().peoplexPos, GetPeople().peopleyPos, (int)Main.TileType.ConstructionSite, (int)constructionType,
																									  Random.Range(0, 4), Random.Range(0, Main.infoDataList[(int)Main.TileType.ConstructionSite].Count));
		StartTimer(taskTime, "constructing", FinishedWorking);
	}

	private void FinishedWorking()
	{
		FinishedWorkingGathering(EndTask);
	}

	private void EndTask()
	{
		ReturnedToOrigin();
	}
}
