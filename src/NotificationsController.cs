/*
 * Schedules localized local notifications by NotificationType and reports taps on them to
 * analytics. Each launch cancels the return-to-game reminder and schedules it again seven days
 * ahead, which moves it back a week every time the game starts.
 */
using System;
using UnityEngine;
using DravoTra.HillClimbRacing;

public class NotificationsController : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        CloseNotification(NotificationType.NEED_ENTER_GAME);
        SheduleNotification(NotificationType.NEED_ENTER_GAME, DateTime.Now.AddDays(7));
	}

    void OnNotificationIdLoaded(int notificationid)
    {
        // The id is cast back to the enum so the event carries its name rather than a number.
        GameControllers.TrackEvent("NotificationClick", ((NotificationType)notificationid).ToString());
    }

    public static void CloseNotification(NotificationType type)
    {
        LocalNotification.CancelNotification((int)type);
    }

    public static void SheduleNotification(NotificationType type, DateTime dateTime)
    {
        // ContainsNotification cancels any pending notification with this id and returns false, so
        // scheduling always goes on and replaces an existing one rather than adding a second.
        if (ContainsNotification((int)type)) return;

        string notificationLangKey = string.Empty;
        switch (type)
        {
            case NotificationType.SIMPLE_BOX_AVAILABLE:
                notificationLangKey = "Simple Box Available";
                break;
            case NotificationType.GOLD_BOX_AVAILABLE:
                notificationLangKey = "Gold Box Available";
                break;
            // All three subscription awards share one text key.
            case NotificationType.SUBS_30_AWARD_AVAILABLE:
                notificationLangKey = "Subs Award Available";
                break;
            case NotificationType.SUBS_365_AWARD_AVAILABLE:
                notificationLangKey = "Subs Award Available";
                break;
            case NotificationType.SUBS_FOREVER_AWARD_AVAILABLE:
                notificationLangKey = "Subs Award Available";
                break;
            case NotificationType.NEED_ENTER_GAME:
                notificationLangKey = "Need Enter Game";
                break;
            // Types without a key schedule nothing.
            default:
                return;
        }
        // The delay is the gap from now, and the title and body come from the key and the key plus
        // " Description", for example "Gold Box Available Description".
        LocalNotification.SendNotification((int)type, dateTime - DateTime.Now, LanguageManager.GetWordOfCurrentLanguage(notificationLangKey),
            LanguageManager.GetWordOfCurrentLanguage(notificationLangKey + " Description"));
    }

    private static bool ContainsNotification(int id)
    {
        LocalNotification.CancelNotification(id);
        return false;
    }
}
