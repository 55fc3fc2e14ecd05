using UnityEngine;
using UnityEngine.UI;

public class lanroLia_ToolTippDependendButton : lanroLia_iSelectable {

	lanroLia_ToolTip toolTip;

	public string headline;
	public string content;

	private bool helperModeActive;

	void Awake () {
		toolTip = FindObjectOfType<lanroLia_ToolTip>();
		// Requires a lanroLia_ToolTip in the scene at Awake; registering lets the tooltip switch
		// this button's helper mode.
		toolTip.addToolTipButton(this);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void OnHoverStay() {
		if(helperModeActive)
		{	
			toolTip.activateToolTipp(headline, content);
		}
	}
	
	public override void OnHoverLeave() {
		if(helperModeActive)
		{
			toolTip.deactivateToolTipp();
		}
	}

	/// <summary>
	/// In helper mode the button's click is disabled so hovering shows help instead of acting.
	/// </summary>
	public void activeHelperMode(bool active)
	{
		helperModeActive = active;
		GetComponent<UnityEngine.UI.Button>().enabled = !active;
	}

	public bool HelperModeActive {
		get {
			return this.helperModeActive;
		}
	}
}
