/*
 * Puts one message into the notification text, red for an Error and black for a Note, writes it
 * with its type to the log, and replaces whatever message was shown before.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the game's messages in the notification bar.
/// </summary>
public class NotificationController : MonoBehaviour
{
    public enum NotificationType
    {
        Note, Error
    }

    public Text notificationText;

    public void SendNotification(NotificationType notificationType, string message)
    {
        notificationText.text = message;
        notificationText.color = notificationType == NotificationType.Error ? Color.red : Color.black;
        Debug.Log(notificationType + ": " + message);
    }
}
