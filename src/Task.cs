using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;
using UnityEngine.AI;
using static Main;

/// <summary>
/// Base for every citizen job. A task walks its person to a tile, runs a timer that can resume
/// after a pause, then walks back. Subclasses chain these steps through callbacks.
/// </summary>
public abstract class Task
{
    private GameObject person;
    private WorkingTimeViewer taskViewer;
    private People people;
    private Player player;
    /// <summary>
    /// Shared by all tasks and looked up only once, by the object name "Game Manager". If that
    /// object is renamed or inactive, Find returns null and GetComponent throws.
    /// </summary>
    protected static Main main;

    public abstract void StartTask();

    public Task(Main.Player player, People people, int taskNumber)
    {
        //loading the persons properites from the player
        person = player.Person;
        taskViewer = player.TaskViewer.GetComponent<WorkingTimeViewer>();

        //setting the task number of the person
        this.people = people;
        this.people.taskNumber = taskNumber;
        this.player = player;
        // Registers this task on the player, so building a new task replaces the one the player
        // held.
        player.Task = this;

        //loading the script of main to the task 
        if (main == null)
        {
            main = GameObject.Find("Game Manager").GetComponent<Main>();
        }
    }

    //getting the working status from the people struct
    public bool GetWorkingStatus()
    {
        return people.working;
    }

    //getting the private person field
    protected GameObject GetPerson()
    {
        return person;
    }

    //getting the private taskViewer field
    protected WorkingTimeViewer GetTaskViewer()
    {
        return taskViewer;
    }

    //returns the people struct
    protected People GetPeople()
    {
        return people;
    }
    //returns people struct from extern
    public People GetPeopleExtern()
    {
        return People.GetPeopleCopy(people);
    }

    //sets the people struct and
    //updates the side menu to prevent errors
    protected void SetPeople(People people)
    {
        // All state changes go through here so the side menu is refreshed together with the stored
        // person data.
        this.people = people;
        Main.sideMenu.PeopleInformationDropdownChanged();
    }

    //returns the player struct
    protected Main.Player GetPlayer()
    {
        return player;
    }

    //moving a task person to a tile using a normal function
    protected void MoveTo(int x, int y, System.Action nextFunction)
    {
        taskViewer.taskName.text = "walking";
        // Grid coordinates are scaled by spaceMultiplier into world space. The float overload
        // below takes world x/z unchanged, so world positions passed here would be scaled twice.
        person.GetComponent<NavMeshController>().MoveNavMeshAgent(x * Main.spaceMultiplier, y * Main.spaceMultiplier, nextFunction);
    }

    //moving a task person to a tile using a normal function using floats
    protected void MoveTo(float x, float y, Action nextFunction)
    {
        taskViewer.taskName.text = "walking";
        person.GetComponent<NavMeshController>().MoveNavMeshAgent(x, y, nextFunction);
    }


    protected void MoveToWayPoint(Stack<Vector2> path, Action nextFunction)
    {
        taskViewer.taskName.text = "walking";
        person.GetComponent<NavMeshController>().MoveNavMeshAgentWayPoints(path, nextFunction);
    }

    //a set of functions used at the start of every task
    protected void StartSetUp()
    {
        //adding busyness to the game and occupying the tile
        main.busyPeople++;
        // The "x|y" key must match the format used when ReturnedToOrigin removes it.
        // ReturnedToOrigin also undoes this busyPeople increment.
        main.occupiedTiles.Add(people.peoplexPos + "|" + people.peopleyPos);

        //setting the person so the task be saved after pausing
        People newPeople = new People(true, people.startedWorking, people.peoplexPos, people.peopleyPos, people.taskNumber, people.newTileType, people.rotation, people.newTileBuild, people.info, people.personId, people.nextTilexPos, people.nextTileyPos, people.itemType, people.itemAmount, people.name, people.male);
        string personInformation = JsonUtility.ToJson(newPeople);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + people.personId).SetRawJsonValueAsync(personInformation);
        SetPeople(newPeople);


        //showing the ui and moving the person to the campfire
        player.Person.SetActive(true);
        player.TaskViewer.SetActive(true);
        player.Person.transform.position = main.CampfireSpawnPos1.position;
    }

    //a timer subtracts the time so if the person hasn't finished the task the timer will be updated to match the right time
    protected void StartTimer(int taskTime, string taskName, Action finishedWorkingFunction)
    {
        taskViewer.maxValue = taskTime;
        taskViewer.personId = people.personId;
        taskViewer.taskName.text = taskName;
        // Remaining time is the task length minus what has already elapsed for this person; e.g.
        // 90 with 30 elapsed leaves 60.
        float time = taskTime - TimeMaster.instance.CheckDate(people.personId);
        taskViewer.timer = time;

        //has the task already been started before the pause
        if (Main.NewTask[people.personId - 1] == false && people.startedWorking == true)
        {
            //adding one second to prevent a small bug with returning to the origin 
            if (time > 1)
            {
                taskViewer.RestartTimer(finishedWorkingFunction);
            }

            //the task has finished
            else
            {
                finishedWorkingFunction();
            }
            
        }

        //the task is started for the first time
        else
        {
            taskViewer.StartTimer(finishedWorkingFunction);

            //setting working to true
            People newPeople = new People(true, true, people.peoplexPos, people.peopleyPos, people.taskNumber, people.newTileType, people.rotation, people.newTileBuild, people.info, people.personId, people.nextTilexPos, people.nextTileyPos, people.itemType, people.itemAmount, people.name, people.male);
            SetPeople(newPeople);
            // Only startedWorking is written here; the rest of the record was written in
            // StartSetUp.
            Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + people.personId).Child("startedWorking").SetValueAsync(true);
        }
        // Both flags are cleared on every branch, after the start or finish callback has been
        // called.
        taskViewer.timerEnded = false;
        taskViewer.treeMode = false;
    }

    //starts moving the task person back to the origin point when finished working
    protected void FinishedWorkingGathering(Action endNormalTaskFunction)
    {
        // The walk starts first; the tile is swapped to the stored new values while the person is
        // already heading back.
        MoveTo(main.returnPoint.position.x, main.returnPoint.position.z, endNormalTaskFunction);
        //prevents the tile from occailing wrong
        main.FastSwapping(people.peoplexPos, people.peopleyPos, people.newTileType, people.newTileBuild, people.rotation, people.info);
    }

    //used at the end of the task to set the values back
    protected void ReturnedToOrigin()
    {
        GetPerson().SetActive(false);
        player.TaskViewer.SetActive(false);
        // taskNumber 0 marks an idle person. The three fields are sent as separate writes, none
        // awaited.
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("working").SetValueAsync(false);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("startedWorking").SetValueAsync(false);
        Main.reference.Child("users").Child(User.UserId).Child("peopleInfo").Child("person" + GetPeople().personId).Child("taskNumber").SetValueAsync(0);


        People newPeople = new People(false, false, people.peoplexPos, people.peopleyPos, 0, people.newTileType, people.rotation, people.newTileBuild, people.info, people.personId, people.nextTilexPos, people.nextTileyPos, people.itemType, people.itemAmount, people.name, people.male);
        SetPeople(newPeople);
        // Undoes the busy count and the tile occupation added in StartSetUp.
        main.busyPeople--;
        main.occupiedTiles.Remove(people.peoplexPos + "|" + people.peopleyPos);

        // The tile is found by the name "Tile_x|y"; if no such object exists, Find returns null
        // and the next line throws.
        GameObject tile = GameObject.Find("Tile_" + people.peoplexPos + "|" + people.peopleyPos);
        tile.GetComponent<MeshRenderer>().enabled = false;
        tile.transform.GetChild(0).gameObject.SetActive(true);
    }
}
