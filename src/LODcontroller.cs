/*
 * Sets the screen-height thresholds of each LOD level on an object's LODGroup. They start at fixed
 * defaults chosen by level count and can later be replaced from a shared array. Each instance
 * joins a static list in Start and leaves it in OnDestroy, so ChangeCameraDistances reaches only
 * live objects. Groups with other than two, three or four levels keep their own settings.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LODcontroller : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and read by the static ChangeCameraDistances.
    /// </summary>
    public static List<LODcontroller> lodList = new List<LODcontroller>();
    LODGroup lodGroup;
    int lodCount;

    // Start is called before the first frame update
    void Start()
    {
        lodList.Add(this); // register the current instance
        // Needs a LODGroup on the same GameObject. lodCount is read once here, so levels added
        // later are not seen.
        lodGroup = GetComponent<LODGroup>();
        lodCount = lodGroup.lodCount;

        SetCameraDistances(); // original distances

        // ForceLOD keeps the most detailed level until it is called with a negative index.
        if (Main.instantiatingTiles == false)
        {
            lodGroup.ForceLOD(0);
        }

    }

    void OnDestroy()
    {
        lodList.Remove(this); // a destroyed tile takes no more distances
    }

    /// <summary>
    /// Thresholds must fall from level to level. For three levels, the object shows level 0 while
    /// taller than 10% of the screen, level 1 down to 5% and level 2 down to 1%, and is culled
    /// below that.
    /// </summary>
    void SetCameraDistances() // default distances
    {
        LOD[] lods = lodGroup.GetLODs();
        LOD[] newLods = new LOD[lodCount];
        if (lodCount == 2)
        {
            newLods[0] = new LOD(0.05f, lods[0].renderers);
            newLods[1] = new LOD(0.01f, lods[1].renderers);
            lodGroup.SetLODs(newLods);
        }
        if (lodCount == 3)
        {
            newLods[0] = new LOD(0.1f, lods[0].renderers);
            newLods[1] = new LOD(0.05f, lods[1].renderers);
            newLods[2] = new LOD(0.01f, lods[2].renderers);
            lodGroup.SetLODs(newLods);
        }
        if (lodCount == 4)
        {
            newLods[0] = new LOD(0.15f, lods[0].renderers);
            newLods[1] = new LOD(0.1f, lods[1].renderers);
            newLods[2] = new LOD(0.05f, lods[2].renderers);
            newLods[3] = new LOD(0.01f, lods[3].renderers);
            lodGroup.SetLODs(newLods);
        }
    }

    /// <summary>
    /// newDistances holds one block per level count: entries 0–1 for two levels, 2–4 for three and
    /// 5–8 for four. An array too short for a group's block throws. Only a block's first entry is
    /// checked, and zero or negative there leaves that group unchanged.
    /// </summary>
    public static void ChangeCameraDistances(float[] newDistances) // distances we received from the server
    {
        foreach (LODcontroller lodController in lodList) // iterate over all instances
        {
            if (lodController.lodCount == 2 && newDistances[0] > 0) // only change if a positive distance was received for that LOD level
            {
                LOD[] lods = lodController.lodGroup.GetLODs();
                LOD[] newLods = new LOD[2];
                newLods[0] = new LOD(newDistances[0], lods[0].renderers);
                newLods[1] = new LOD(newDistances[1], lods[1].renderers);
                lodController.lodGroup.SetLODs(newLods);
            }
            else if (lodController.lodCount == 3 && newDistances[2] > 0)
            {
                LOD[] lods = lodController.lodGroup.GetLODs();
                LOD[] newLods = new LOD[3];
                newLods[0] = new LOD(newDistances[2], lods[0].renderers);
                newLods[1] = new LOD(newDistances[3], lods[1].renderers);
                newLods[2] = new LOD(newDistances[4], lods[2].renderers);
                lodController.lodGroup.SetLODs(newLods);
            }
            else if (lodController.lodCount == 4 && newDistances[5] > 0)
            {
                LOD[] lods = lodController.lodGroup.GetLODs();
                LOD[] newLods = new LOD[4];
                newLods[0] = new LOD(newDistances[5], lods[0].renderers);
                newLods[1] = new LOD(newDistances[6], lods[1].renderers);
                newLods[2] = new LOD(newDistances[7], lods[2].renderers);
                newLods[3] = new LOD(newDistances[8], lods[3].renderers);
                lodController.lodGroup.SetLODs(newLods);
            }
        }
    }

    /// <summary>
    /// Yields one WaitForSeconds, which waits only when this is run through StartCoroutine.
    /// </summary>
    IEnumerator WaitForSeconds(float seconds) // waits for the specified amount of seconds
    {
        yield return new WaitForSeconds(seconds);
    }
}
