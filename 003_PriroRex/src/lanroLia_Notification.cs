/*
 * Routes static notification calls to the lanroLia_PanelControlNotificationCustomizer on the same
 * GameObject as the instance registered in Awake. AreNotificationsPossible looks that customizer
 * up lazily and caches it in notificationInstance. Info, Warning and Request drop their message
 * when the customizer is missing. The Delayed variants instead keep a coroutine on the instance
 * that polls every 0.25 s until the customizer is present, then show the message once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_Notification : MonoBehaviour {

    /// <summary>
    /// Static, so the cached customizer outlives the instance, and a later Awake does not reset it.
    /// </summary>
    public static lanroLia_PanelControlNotificationCustomizer notificationInstance;
    public static lanroLia_Notification instance;

    private lanroLia_PanelControl panel;

    private void Awake() {
        instance = this;
    }

    private void Update() {
    }

    public static void Info(string text) {
        if (AreNotificationsPossible()) {
            notificationInstance.ShowNotification(text);
        }
    }

    public static void DelayedInfo(string message) {
        if (instance != null) {
            instance.StartCoroutine(instance.DelayInfo(message));
        }
    }

    public static void Warning(string text) {
        if (instance != null) {
            if (AreNotificationsPossible()) {
                notificationInstance.ShowWarning(text);
            }
        }
    }

    public static void DelayedWarning(string message) {
        if (instance != null) {
            instance.StartCoroutine(instance.DelayWarning(message));
        }
    }

    private IEnumerator DelayWarning(string message, float delay = 0.25f) {
        // The loop has no timeout, so it runs until the message is shown or the coroutine stops
        // along with its host.
        while (true) {
            yield return new WaitForSeconds(delay);
            if (AreNotificationsPossible()) {
                notificationInstance.ShowWarning(message);
                break;
            }
        }
    }

    private IEnumerator DelayInfo(string message, float delay = 0.25f) {
        while (true) {
            yield return new WaitForSeconds(delay);
            if (AreNotificationsPossible()) {
                notificationInstance.ShowNotification(message);
                break;
            }
        }
    }

    /// <summary>
    /// buttonTexts and buttonEvents are stored as given; pairing them up is left to the
    /// customizer's ShowRequest.
    /// </summary>
    public static void Request(string text, string[] buttonTexts, UnityEngine.Events.UnityEvent[] buttonEvents) {
        if (AreNotificationsPossible()) {
            NotificationItem newItem = new NotificationItem();

            newItem.info = text;
            Debug.Log("Added request: " + newItem.info);
            newItem.buttonEvents = buttonEvents;
            newItem.buttonTexts = buttonTexts;
            newItem.currentType = NotificationItem.noteType.request;

            notificationInstance.ShowRequest(newItem);
        }
    }

    private static bool AreNotificationsPossible() {
        if (notificationInstance == null) {
            if (instance == null) {
                return false;
            } else {
                // Only the instance's own GameObject is searched, not its children.
                notificationInstance = instance.GetComponent<lanroLia_PanelControlNotificationCustomizer>();
                if (notificationInstance == null) {
                    return false;
                } else {
                    return true;
                }
            }
        }
        return true;
    }
}
