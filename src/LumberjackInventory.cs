/*
 * Serializable wood log count, stored per lumberjack tile in Main's lumberjack storage.
 */
using UnityEngine;

[System.Serializable]
public class LumberjackInventory
{
    public int WoodLogs;

    public LumberjackInventory(int WoodLogs)
    {
        this.WoodLogs = WoodLogs;
    }
}
