/*
 * Sets up a task button from Main's per-task arrays at the given index and wires its click to
 * Main.StartMultiplePeopleTask.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonControl : MonoBehaviour
{
    public int taskNumber;
    public Text buttonText;
    public Text rewardAmount;
    public Image rewardIcon;
    private Main main;
    private Button button;

    public void SetValues(int taskNumber)
    {
        // Lookups happen here rather than in Start, so SetValues works right after instantiation.
        main = GameObject.Find("Game Manager").GetComponent<Main>();
        button = gameObject.GetComponent<Button>();

        this.taskNumber = taskNumber;
        buttonText.text = main.ButtonTaskNames[taskNumber];
        rewardAmount.text = main.GatheringAmount[taskNumber].ToString();

        rewardIcon.sprite = main.GatheringImages[taskNumber];

        // Clears earlier listeners, so a reused button does not start several tasks on one click.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            main.StartMultiplePeopleTask(taskNumber);
        });
        
        gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(0, Screen.height / 13f);
    }
}
