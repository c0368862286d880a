using UnityEngine;

//Scriptable Object zur definition der Missionen und deren anzeige
[CreateAssetMenu(fileName = "New Mission", menuName = "Mission")]
public class Mission : ScriptableObject
{
    /// <summary>
    /// Reward and progress amounts are stored as text, while the required amount is an int for
    /// comparisons.
    /// </summary>
    public string taskName;
    public string description;

    public string rewardAmount;
    public string currentAmount;
    public Sprite rewardImage;

    public int taskNumber;
    public int necessaryAmount;
}
