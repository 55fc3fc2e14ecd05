using UnityEngine;

/// <summary>
/// Moves the browser to the next or previous URL depending on changeMode.
/// </summary>
public class LANROLIA_btnChangeUrl : lanroLia_Execute {
    public LANROLIA_BrowserChangeURL bcURL;
    public enum mode {next,last};
    public mode changeMode;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    override public void Command() {
        if (changeMode == mode.next) {
            bcURL.next();
        }else {
            bcURL.last();
        }
    }
}
