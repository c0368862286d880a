/*
 * Also calls SwapTilesOutBehaviour on the Game Manager's Main when its animator state exits.
 */
using UnityEngine;

public class BehaviourTileSwapTest : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject.Find("Game Manager").GetComponent<Main>().SwapTilesOutBehaviour();
    }
}
