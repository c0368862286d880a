/*
 * Shows a text prompt and passes the entered string to a caller's callback when the accept button
 * is pressed. Start caches the child UI parts in static fields, so ShowInputScreen only works
 * after Start has run, and the whole scene shares one prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputScreen : MonoBehaviour
{
    public static Text subHeaderText;

    public static Text inputText;
    public static InputField inputField;
    private static GameObject inputScreenContainer;

    private static System.Delegate acceptedAction;

    private void Start()
    {
        subHeaderText = transform.GetChild(0).GetChild(1).gameObject.GetComponent<Text>();

        GameObject inputFieldObj = transform.GetChild(0).Find("InputField").gameObject;
        inputField = inputFieldObj.GetComponent<InputField>();
        inputText = inputFieldObj.transform.GetChild(1).GetComponent<Text>();

        inputScreenContainer = transform.GetChild(0).gameObject;
    }

    public static void ShowInputScreen(string subHeader, string defaultInputText, System.Action<string> accepted)
    {
        subHeaderText.text = subHeader;
        inputText.text = defaultInputText;

        // Kept for AcceptedButtonCall, and each new prompt replaces the previous callback.
        acceptedAction = accepted;

        inputField.text = defaultInputText;

        inputScreenContainer.SetActive(true);
    }

    public void AcceptedButtonCall()
    {
        // Passes the text of the input field's label child, which shows what was typed, and then
        // hides the prompt.
        acceptedAction.DynamicInvoke(inputText.text);

        inputScreenContainer.SetActive(false);
    }
}
