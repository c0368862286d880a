/*
 * When its animator state exits, calls SwapTilesOutBehaviour on the Game Manager's Main.
 */
using UnityEngine;

public class BehaviourTileSwapOut : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
		GameObject.Find("Game Manager").GetComponent<Main>().SwapTilesOutBehaviour();
    }
}
