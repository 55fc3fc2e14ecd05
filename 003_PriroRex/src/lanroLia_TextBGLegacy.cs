/*
 * Scales a background pane's width to the length of a TextMesh's text, and recalculates whenever
 * the character count changes.
 */
using UnityEngine;

public class lanroLia_TextBGLegacy : MonoBehaviour
{
	public Transform pane;

	private TextMesh textMesh;

	private float size;

	public float diff = 6f;

	private void Start()
	{
		textMesh = GetComponent<TextMesh>();
		updateBGSize();
	}

	private void Update()
	{
		if ((float)textMesh.text.Length != size)
		{
			updateBGSize();
		}
	}

	private void updateBGSize()
	{
		size = textMesh.text.Length;
		Vector3 localScale = pane.transform.localScale;
		// Width is the character count divided by diff: 12 characters with diff 6 give a scale of
		// 2. Abs keeps every axis positive.
		localScale.x = size / diff;
		localScale = new Vector3(Mathf.Abs(localScale.x), Mathf.Abs(localScale.y), Mathf.Abs(localScale.z));
		Debug.Log("Change scale: " + localScale);
		pane.transform.localScale = localScale;
	}
}
