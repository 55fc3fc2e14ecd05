/*
 * Binds one notification button to a label, an optional UnityEvent and the
 * lanroLia_PanelControlNotificationCustomizer that shows it. submit fires the event, then asks
 * that customizer to fade the notification out.
 */
using UnityEngine;
using UnityEngine.UI;

public class LANROLIA_NotificationButton : MonoBehaviour {

    private UnityEngine.Events.UnityEvent unityEvent;
    public Text buttonText;
    private lanroLia_PanelControlNotificationCustomizer noteCustomizer;

    /// <summary>
    /// activateButton must run first, because noteCustomizer is only set there.
    /// </summary>
    public void submit() {
        if (unityEvent != null) {
            unityEvent.Invoke();
        }
        noteCustomizer.fadeOutNotification();
    }

    public void activateButton(string text, UnityEngine.Events.UnityEvent unityEvent, lanroLia_PanelControlNotificationCustomizer noteCustomizer) {
        gameObject.SetActive(true);
        this.unityEvent = unityEvent;
        buttonText.text = text;
        this.noteCustomizer = noteCustomizer;
    }

    public void deactivateButton() {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
    }
}
