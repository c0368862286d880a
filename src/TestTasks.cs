/*
 * Defines a base task whose virtual start method logs a message, and a Gathering subclass that
 * sets its task number to 1 and replaces that message.
 */
using UnityEngine;
using Firebase;
using Firebase.Database;
using Firebase.Auth;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TestTask
{
    protected int taskNumber;
    public virtual void startTask()
    {
        Debug.Log("test");
    }
}

public class Gathering : TestTask
{
    public Gathering()
    {
        // A plain TestTask never assigns this field, so it stays at the int default of 0.
        taskNumber = 1;
    }
    public void printTaskNumber()
    {
        Debug.Log("taskNumber = " + taskNumber);
    }
    public override void startTask()
    {
        Debug.Log("test overriden");
    }
}
