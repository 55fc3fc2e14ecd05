/*
 * Queues info, warning and request items and shows them one at a time on one panel. The Show
 * methods enqueue an item unless one with the same text is still waiting. Update takes the next
 * item only when the panel is not enabled or NextOrExit set forceNext, shows the matching text
 * area and fades the panel in. Info items fade out after notificationTime seconds through a
 * coroutine started in customFadeIn. Warnings and requests stay until fadeOutNotification or
 * NextOrExit closes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_PanelControlNotificationCustomizer : lanroLia_iPanoControlCustomizer
{
	private lanroLia_SceneManager pano;

	private lanroLia_PanelControl pc;

	private bool dontFadeOutAfterTime;

	private Coroutine fadeOutRoutine;

	public float notificationTime = 5f;

	public Text warningText;

	public Text notificationText;

	public Text requestText;

	/// <summary>
	/// Created in Awake, so the Show methods must not be called before it.
	/// </summary>
	private Queue<NotificationItem> notificationQueue;

	public LANROLIA_NotificationButton[] requestButtons;

	public NotificationItem lastItem;

	/// <summary>
	/// Set by NextOrExit so that Update shows the next item even though the panel is still enabled;
	/// cleared on the next Update.
	/// </summary>
	private bool forceNext;

	private void Awake()
	{
		notificationQueue = new Queue<NotificationItem>();
	}

	public override void customFadeInBeforePanelControl()
	{
	}

	private void Update()
	{
		// pc comes from customStart, so Update needs that call first; at zero scale all three text
		// areas are hidden.
		if (pc.Scale <= 0f)
		{
			notificationText.transform.parent.gameObject.SetActive(value: false);
			warningText.transform.parent.gameObject.SetActive(value: false);
			requestText.transform.parent.gameObject.SetActive(value: false);
		}
		// At most one item is taken per frame.
		if (pc.IsEnabled && !forceNext)
		{
			return;
		}
		forceNext = false;
		if (notificationQueue.Count <= 0)
		{
			return;
		}
		NotificationItem notificationItem = notificationQueue.Dequeue();
		if (notificationItem.currentType == NotificationItem.noteType.info)
		{
			handleNotification(notificationItem.info);
		}
		else if (notificationItem.currentType == NotificationItem.noteType.warning)
		{
			handleWarning(notificationItem.info);
		}
		else if (notificationItem.currentType == NotificationItem.noteType.request)
		{
			handleRequest(notificationItem);
		}
		lastItem = notificationItem;
	}

	public override void customStart(lanroLia_PanelControl pc)
	{
		this.pc = pc;
	}

	public override void customUpdate()
	{
	}

	public override void customFadeIn()
	{
		// Stopping a pending timer restarts the full delay for each new info item; two infos shown
		// 3 s apart with a 5 s time each stay for 5 s.
		if (fadeOutRoutine != null)
		{
			StopCoroutine(fadeOutRoutine);
			fadeOutRoutine = null;
		}
		// dontFadeOutAfterTime is set by the handle methods just before they fade the panel in.
		if (!dontFadeOutAfterTime)
		{
			fadeOutRoutine = StartCoroutine(fadeOutAfterTime(notificationTime));
		}
	}

	public override void customFadeOut()
	{
	}

	public override Vector3 customPositionAdjustment()
	{
		return global::UnityEngine.Vector3.zero;
	}

	public void ShowNotification(string text)
	{
		if (!checkIfQueueContainsText(text))
		{
			NotificationItem notificationItem = new NotificationItem();
			notificationItem.info = text;
			notificationItem.currentType = NotificationItem.noteType.info;
			Debug.Log("Adding Info:" + text);
			notificationQueue.Enqueue(notificationItem);
		}
	}

	public void ShowWarning(string text)
	{
		if (!checkIfQueueContainsText(text))
		{
			NotificationItem notificationItem = new NotificationItem();
			notificationItem.info = text;
			notificationItem.currentType = NotificationItem.noteType.warning;
			Debug.Log("Adding Warning:" + text);
			notificationQueue.Enqueue(notificationItem);
		}
	}

	public void ShowRequest(NotificationItem noteItem)
	{
		if (!checkIfQueueContainsText(noteItem.info))
		{
			Debug.Log("Adding request: " + noteItem.info);
			notificationQueue.Enqueue(noteItem);
		}
	}

	/// <summary>
	/// Only items still waiting are compared with case-sensitive Equals; the item on screen has
	/// already left the queue, so the same text can be queued again.
	/// </summary>
	private bool checkIfQueueContainsText(string text)
	{
		bool result = false;
		Debug.Log("Checking " + notificationQueue.Count + " Elements for new Message: " + text);
		foreach (NotificationItem item in notificationQueue)
		{
			Debug.Log("Checking for: \"" + text + "\" != \"" + item.info + "\"=" + item.info.Equals(text));
			if (item.info.Equals(text))
			{
				Debug.Log("Entry already exists in Queue: " + text);
				result = true;
				break;
			}
		}
		return result;
	}

	private void handleNotification(string text)
	{
		dontFadeOutAfterTime = false;
		notificationText.transform.parent.gameObject.SetActive(value: true);
		warningText.transform.parent.gameObject.SetActive(value: false);
		requestText.transform.parent.gameObject.SetActive(value: false);
		notificationText.text = text;
		pc.fadeIn();
	}

	private void handleWarning(string warning)
	{
		dontFadeOutAfterTime = true;
		warningText.transform.parent.gameObject.SetActive(value: true);
		notificationText.transform.parent.gameObject.SetActive(value: false);
		requestText.transform.parent.gameObject.SetActive(value: false);
		warningText.text = warning;
		pc.fadeIn();
	}

	private void handleRequest(NotificationItem noteItem)
	{
		dontFadeOutAfterTime = true;
		requestText.transform.parent.gameObject.SetActive(value: true);
		warningText.transform.parent.gameObject.SetActive(value: false);
		notificationText.transform.parent.gameObject.SetActive(value: false);
		requestText.text = noteItem.info;
		// All buttons are reset first, then one button per entry in buttonTexts is activated with
		// the event at the same index, so buttonEvents and requestButtons need at least that many
		// entries.
		LANROLIA_NotificationButton[] array = requestButtons;
		for (int i = 0; i < array.Length; i++)
		{
			array[i].deactivateButton();
		}
		for (int num = 0; num < noteItem.buttonTexts.Length; num++)
		{
			requestButtons[num].activateButton(noteItem.buttonTexts[num], noteItem.buttonEvents[num], this);
		}
		pc.fadeIn();
	}

	private IEnumerator fadeOutAfterTime(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		pc.fadeOut();
	}

	public void fadeOutNotification()
	{
		pc.fadeOut();
	}

	public void NextOrExit()
	{
		// With items waiting, the panel stays open and the next item replaces the current one on
		// the next frame; otherwise the panel fades out.
		if (notificationQueue.Count > 0)
		{
			forceNext = true;
		}
		else
		{
			pc.fadeOut();
		}
	}

	public override bool allowFadeOut()
	{
		return true;
	}

	public override void customFadedIn()
	{
	}
}
