/*
 * Shows a connection problem in one UI text as its tag, a line break and the message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_StartupConnectionIssue : MonoBehaviour
{
	public Text issueText;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetIssueText(string type, string message)
	{
		issueText.text = type + ": " + Environment.NewLine + message;
	}
}
