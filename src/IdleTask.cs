/*
 * Placeholder task with task number 0 whose start only logs an error.
 */
using UnityEngine;

public class IdleTask : Task
{
    public IdleTask(Main.Player player, People people) : base(player, people, 0)
    {
    }

    public override void StartTask()
    {
        Debug.LogError("This task is not intended to be performed");
    }
}
