/*
 * Five mission flags in a serializable class, so the whole set can be stored or passed as one
 * object; the constructor sets all five at once.
 */
using System;

[Serializable]
public class MissionData
{
    public bool mission1;
    public bool mission2;
    public bool mission3;
    public bool mission4;
    public bool mission5;

    public MissionData(bool mission1, bool mission2, bool mission3, bool mission4, bool mission5)
    {
        this.mission1 = mission1;
        this.mission2 = mission2;
        this.mission3 = mission3;
        this.mission4 = mission4;
        this.mission5 = mission5;
    }
}
