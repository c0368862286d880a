/*
 * Holds a list of integer lists whose count is set from maxInfo.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InfoStorage
{
    public int maxInfo;
    public List<List<int>> infoList = new List<List<int>>();

    public InfoStorage(int maxInfo)
    {
        this.maxInfo = maxInfo;

        // The bound is inclusive, so maxInfo + 1 empty lists are made; for example, 3 gives
        // indices 0 to 3.
        for (int i = 0; i <= maxInfo; i++)
        {
            infoList.Add(new List<int>());
        }
    }
}
