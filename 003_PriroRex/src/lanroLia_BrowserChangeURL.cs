/*
 * Keeps a wrapping index into the URL list that Start takes from lanroLia_XML; next and last step
 * it forward or back.
 */
using UnityEngine;

public class LANROLIA_BrowserChangeURL : MonoBehaviour {

	private int currentURLIndex = 0;
	private string[] uRLS = new string[3];

	void Start () {
		// Replaces the placeholder array, so its length follows whatever lanroLia_XML holds.
		uRLS = lanroLia_XML.browserURLS;
	}
	
	public void next () {
		currentURLIndex ++;
		// With three URLs, next from index 2 returns to 0, and last from 0 goes to 2.
		if (currentURLIndex > (uRLS.Length - 1)) {
			currentURLIndex = 0;
		}
		loadURLAtIndex(currentURLIndex);
	}

	public void last () {
		currentURLIndex --;
		if (currentURLIndex < 0){	
			currentURLIndex = uRLS.Length - 1;
		}
		loadURLAtIndex(currentURLIndex);
	}

	void loadURLAtIndex (int index) {
		currentURLIndex = index;
		
	}

	public void loadURL(string url){
	
	}
}
