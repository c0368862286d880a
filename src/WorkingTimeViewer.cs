using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The timer above a working person: counts the task's time down and calls the next step once.
/// </summary>
public class WorkingTimeViewer : MonoBehaviour
{
    public Text taskName;
    public Slider slider;
    public float maxValue;
    public int personId;
    public float timer;
    public bool timerEnded;
    public bool treeMode;
    private Action finishedFunction;

    //starts a new timer over the whole task time
    public void StartTimer(Action finishedFunction)
    {
        timer = maxValue;
        TimeMaster.instance.SaveDate(personId);
        RestartTimer(finishedFunction);
    }

    //continues with the time that is left
    public void RestartTimer(Action finishedFunction)
    {
        this.finishedFunction = finishedFunction;
        slider.maxValue = maxValue;
    }

    private void Update()
    {
        if (finishedFunction == null)
        {
            return;
        }
        timer -= Time.deltaTime;
        slider.value = maxValue - timer;
        if (timer <= 0)
        {
            timerEnded = true;
            Action finished = finishedFunction;
            finishedFunction = null;
            finished();
        }
    }
}
