/*
 * When its animator state exits, calls DisableAnimator on the SideBar object's SideMenu component.
 */
using UnityEngine;

public class FinishedSideMenuAnimation : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        GameObject.Find("SideBar").GetComponent<SideMenu>().DisableAnimator();
    }
}
