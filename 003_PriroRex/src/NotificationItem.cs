/*
 * Data for one notification: its text, its type, button events and button labels.
 */
using UnityEngine;
using UnityEngine.Events;

public class NotificationItem  {

	public enum noteType {info, warning, request}
	public string info;
	public noteType currentType;
	public UnityEvent[] buttonEvents;
	public string[] buttonTexts;

	
}
