using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Script verwaltet NavMesh mit darauf befindlicher Person
/// </summary>
public class NavMeshController : MonoBehaviour
{
    public NavMeshAgent agent;

    public UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter character;

    public GameObject navMeshAgentGoalPos;

    /// <summary>
    /// These task states are declared, but none of the methods here reads or changes them.
    /// </summary>
    public enum TaskStates
    {
        startNormalTask,
        endNormalTask,
        startNextTileMode,
        startWorkingOnNextTile,
        endNextTileMode,
        nextTileToOrigin,
        returnToNextTileOrigin
    };

    private TaskStates currentTaskState;

    /// <summary>
    /// The callback is kept as a Delegate and called through DynamicInvoke once the last waypoint
    /// has been reached.
    /// </summary>
    private System.Delegate nextFunction;

    public bool reachedDestination = true;

    private Stack<Vector2> wayPoints;

    void Start()
    {
        agent.updateRotation = false;
        agent = GetComponent<NavMeshAgent>();

        character = GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>();
    }

    void Update()
    {

        // The destination is set again every frame so the agent follows the goal object whenever
        // it moves.
        agent.SetDestination(navMeshAgentGoalPos.transform.position);
        // Move with the agent's desired velocity as long as it is outside the stopping distance.
        if (agent.remainingDistance > agent.stoppingDistance)
        {
            //Bewegen zur Zielposition
            character.Move(agent.desiredVelocity, false, false);
        }

        else
        {
            //bleibe stehen
            character.Move(Vector3.zero, false, false);

            //überprüfung ob Ziel wegen Rundungsfehlern noch nicht ganz erreicht wurde und ob Person noch am bewegen ist
            if (!agent.pathPending)
            {
                if (agent.remainingDistance <= agent.stoppingDistance)
                {
                    // Arrival counts only once the path has been computed, the agent is within
                    // stopping distance, and it has either no path left or has come to a full
                    // stop. This avoids reacting to rounding while the agent is still moving.
                    if (!agent.hasPath || agent.velocity.sqrMagnitude == 0f)
                    {
                    
                        //wegpunkt abgearbeitet
                        if(reachedDestination == false)
                        {
                            reachedDestination = true;

                            // If the waypoint stack is empty, the final goal has been reached and
                            // the callback runs. Otherwise the next point is popped and the walk
                            // continues.
                            if (wayPoints.Count == 0)
                            {
                                //Task pausieren, da NavMesh angehalten werden soll
                                ReachedFinalDestination();
                            }
                            else
                            {
                                Vector2 nextPop = wayPoints.Pop();
                                // A waypoint's Vector2 y becomes the world z coordinate, and the
                                // height is always 0.
                                navMeshAgentGoalPos.transform.position = new Vector3(nextPop.x, 0, nextPop.y);
                                reachedDestination = false;
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// standardbewegungsfunktion zur bewegung der person
    /// 
    /// <para>Parameter: Ziel x Pos, Ziel y Pos, Funktion die ausgelöst werden soll wenn ein bestimmtes Ziel erreicht wurde</para>
    /// </summary>
    /// <param name="posX"></param>
    /// <param name="posY"></param>
    /// <param name="nextFunction"></param>
    public void MoveNavMeshAgent(float posX, float posY, System.Action nextFunction)
    {
        // A single target is sent as a waypoint stack with one entry, so both ways of moving share
        // the same arrival handling.
        Stack<Vector2> points = new Stack<Vector2>();
        points.Push(new Vector2(posX, posY));
        MoveNavMeshAgentWayPoints(points, nextFunction);
    }
    /// <summary>
    /// Funktion wo der Pfad der Person bereits als Parameter mitkommt. 
    /// 
    /// <para>Parameter: Stapel wo alle mit den zu besuchenden Positionen enthalten sind , Funktion die ausgelöst werden soll wenn ein bestimmtes Ziel erreicht wurde </para>
    /// </summary>
    /// <param name="wayPoints"></param>
    /// <param name="nextFunction"></param>
    public void MoveNavMeshAgentWayPoints(Stack<Vector2> wayPoints, System.Action nextFunction)
    {
        this.nextFunction = nextFunction;

        // Peek does not change the caller's stack. The first goal is the top element, which means
        // the point pushed last is visited first.
        Vector2 nextPop = wayPoints.Peek();
        navMeshAgentGoalPos.transform.position = new Vector3(nextPop.x, 0, nextPop.y);
        reachedDestination = false;
        // Creating a Stack from a Stack reverses the order, so copying twice keeps the original
        // order. Using a copy means the caller's stack is never popped.
        this.wayPoints = new Stack<Vector2>(new Stack<Vector2>(wayPoints));
    }

    private void ReachedFinalDestination()
    {
        if (nextFunction != null)
        {
            nextFunction.DynamicInvoke();
        }
    }
}
