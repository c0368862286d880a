/*
 * When its animator state exits, calls SwapTilesInBehaviour on the Game Manager's Main component.
 */
using UnityEngine;

public class BehaviourTileSwapIn : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject.Find("Game Manager").GetComponent<Main>().SwapTilesInBehaviour();
    }
}
