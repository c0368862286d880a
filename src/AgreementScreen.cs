/*
 * Shows one shared confirmation dialog and routes the player's choice back to the caller. Start
 * caches the dialog's text and container in static fields, so ShowAgreementScreen works only once
 * this component has started; each button handler runs its stored callback before hiding the
 * dialog.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AgreementScreen : MonoBehaviour
{
    public static Text subHeaderText;
    private static GameObject agreementScreenContainer;
    private static Delegate acceptedAction;
    private static Delegate declinedAction;
    
    private void Start()
    {
        subHeaderText = transform.GetChild(0).GetChild(1).gameObject.GetComponent<Text>();
        agreementScreenContainer = transform.GetChild(0).gameObject;
    }
    
    public static void ShowAgreementScreen(string subHeader, Action accepted, Action declined)
    {
        subHeaderText.text = subHeader;
        // Calling again before a button is pressed replaces both stored callbacks.
        acceptedAction = accepted;
        declinedAction = declined;
        agreementScreenContainer.SetActive(true);
    }
    
    /// <summary>
    /// Calls acceptedAction if accepted button is pressed
    /// </summary>
    public void AcceptedButtonCall()
    {
        acceptedAction.DynamicInvoke();
        agreementScreenContainer.SetActive(false);
    }
    
    /// <summary>
    /// Calls declinedAction if declined button is pressed
    /// </summary>
    public void DeclinedButtonCall()
    {
        declinedAction.DynamicInvoke();
        agreementScreenContainer.SetActive(false);
    }
}
