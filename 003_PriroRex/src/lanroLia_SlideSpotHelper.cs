using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class lanroLia_SlideSpotHelper : MonoBehaviour {
	public Transform forward;
	public Transform useScaleFrom;

	private TextMeshProUGUI coordText;


	// Use this for initialization
	void Start () {
		coordText = GetComponentInChildren<TextMeshProUGUI>();
		LANROLIA_Editor.Instance.OnEditModeChanged.AddListener(EditModeChangedListener);
	}

	void EditModeChangedListener()
	{
		if(LANROLIA_Editor.EditorMode && forward != null)
		{
			coordText.enabled = true;
			if(coordText.IsActive())
			{
				StartCoroutine("UpdateCoords");
			}
		}
		else if(coordText.enabled)
		{
			coordText.enabled = false;
			StopCoroutine("UpdateCoords");
		}
	}

	IEnumerator UpdateCoords()
	{
		while(true)
		{
			float posX = -1;
			float posY = -1;

			RaycastHit hit;
			if (Physics.Raycast(forward.position, forward.forward, out hit))
			{
			     Debug.DrawLine(forward.position, hit.point);
			     Vector3 p = useScaleFrom.InverseTransformPoint(hit.point);
				 Debug.Log(p);

				 //these values depend heavily on the size of the sphere object this script is attached to. But in X and Y they are a direct mapping to 0.0 to 1.0 (for slides)
				 posX =1.0f-((p.x+5)/10.0f);
				 posY = (p.z+5)/10.0f;
			}
			coordText.text = "X: "+posX.ToString("0.000")+" Y: "+posY.ToString("0.000");
			yield return null;
		}
	}
}
