/*
 * A button that cycles a view mode through cardboard, noculusGyro and touch, and stores the mode
 * as an integer CardboardMode element under Parameters in settings.xml in
 * lanroLia_SceneManager.DataFilePath. Every assignment to State swaps the button sprite and
 * rewrites the file, including the assignment made when the value is read back in Awake. Without a
 * gyroscope, unless forceGyro is set, only touch mode is used. CurrentCardboardState separately
 * switches the button between the active and inactive colour blocks.
 */
using System;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;

// Supports non gyro Android Devices
public class lanroLia_SwitchCardboardMode : MonoBehaviour {

	// public vars
	public bool forceGyro;
	public Sprite cardboardSprite;
	public Sprite noculusGiroSprite;
	public Sprite touchModeSprite;
	public ColorBlock active;
	public ColorBlock inactive;

	// private vars
	Button thisButton;
	Image thisImage;
	/// <summary>
	/// Colours are applied only when the property is assigned, not from this initial value.
	/// </summary>
	bool currentCardboardState = true;	// current state (shown on cardboard button)

	// Store cardboard settings
	private XDocument settings;		
	bool hasGyro;

	// 3 different states
	public enum CardboardStates
	{
		cardboard = 0,
		noculusGyro = 1,
		touch = 2
	}
	private CardboardStates state;
	public CardboardStates State
	{
		get
		{
			return state;
		}
		set
		{
			switch (value) {
			case CardboardStates.cardboard: 
				Debug.Log ("CARDBOARD MODE: Cardboard");
				thisImage.sprite = cardboardSprite;
				SaveNewValue (0);
				break;
			case CardboardStates.noculusGyro:
				Debug.Log ("CARDBOARD MODE: NoculusGyro");
				thisImage.sprite = noculusGiroSprite;
				SaveNewValue (1);
				break;
			// Any value other than the first two maps to touch and saves 2.
			default:
				Debug.Log ("CARDBOARD MODE: Touch");
				thisImage.sprite = touchModeSprite;
				SaveNewValue (2);
				break;
			}

			// save current state
			state = value;
		}
	}

	public bool CurrentCardboardState
	{
		get{
			return currentCardboardState;
		}
		set{
			if (value) {
				// cardboard is on
				thisButton.colors = active;
			} else {
				thisButton.colors = inactive;
			}
			currentCardboardState = value;
		}
	}


	void SaveNewValue(int value){
		Debug.Log("Cardboard SaveNewValue: " + value);
		Debug.Log("Save to settings.xml in: "+lanroLia_SceneManager.DataFilePath);
		try{
			// Reuses the document RefreshCardboardModeFromXML loaded, so the write keeps the
			// file's other elements.
			if (settings == null)
				settings = XDocument.Load (lanroLia_SceneManager.DataFilePath + "/settings.xml");

			// A missing Parameters element makes this throw; the catch logs a warning and nothing
			// is saved.
			XElement node = settings.Root.Element ("Parameters").Element ("CardboardMode"); 
			if (node == null) {
				Debug.Log ("Element CardboardMode does NOT exists yet.");
				XElement newElement = new XElement ("CardboardMode", value);
				settings.Root.Element ("Parameters").Add (newElement);

			} else {
				Debug.Log ("Element CardboardMode already exists.");
				settings.Root.Element ("Parameters").Element ("CardboardMode").Value = value.ToString ();
			}

			settings.Save (lanroLia_SceneManager.DataFilePath + "/settings.xml");
			Debug.Log ("save cardboard mode to settings.xml: " + value);
		}catch(Exception ex){
			Debug.LogException (ex);
			Debug.LogWarning ("Could not save cardboard mode to settings.xml");
		}
	}

	void Awake(){
		// Gyros are missing on some older phones
		hasGyro = SystemInfo.supportsGyroscope;
		if (forceGyro) {
			hasGyro = true;
		}

		// Both must be cached before the refresh, because setting State writes thisImage.sprite.
		thisButton = GetComponent<Button> ();
		thisImage = GetComponent<Image> ();
		RefreshCardboardModeFromXML ();
	}

	public void RefreshCardboardModeFromXML(){
		// Stays -1 when the element is missing or unparsable; with a gyro no branch then matches,
		// so State is not assigned, state keeps its default cardboard value and the sprite is not
		// changed.
		int currentValue = -1;

		// BACK UP PLAN -> GET FROM SETTINGS.XML
		Debug.Log ("Refreshing cardboard settings from settings.xml");
		try{
			settings = XDocument
				.Load (lanroLia_SceneManager.DataFilePath + "/settings.xml");

			XElement node = settings.Root.Element ("Parameters").Element ("CardboardMode");
			if (node != null) {
				// int.Parse throws on a non-numeric value, which sends control to the catch
				// fallback before TryParse runs.
				Debug.Log ("XML read cardboard mode: " + int.Parse (node.Value));
			}
			if (node == null || !int.TryParse (node.Value, out currentValue)) {
				Debug.LogError ("Settings for reading cardboard mode: FAILED!!");
			}

			if (hasGyro) {
				if (currentValue == 0) {
					State = CardboardStates.cardboard;
				} else if (currentValue == 1) {
					State = CardboardStates.noculusGyro;
				} else if (currentValue == 2) {
					State = CardboardStates.touch;
				}
			}else{
				Debug.Log("Device has no gyro -> activate touch mode.");
				State = CardboardStates.touch;
			}

			Debug.Log ("Settings for reading oculus mode: " + currentValue);

		}catch(Exception ex){
			Debug.LogError ("Cardboard settings NOT found in settings.xml!");
			Debug.LogException (ex);
			// Fallback on any read failure: cardboard with a gyro and touch without, and assigning
			// it also tries to save that value.
			if (hasGyro) {
				State = CardboardStates.cardboard;
			} else {
				State = CardboardStates.touch;
			}
		}
	
	}

	public void SwitchMode()
	{
		// logo screen and also ono-gyro tablets/desktops will not be able to use other modes
		if (hasGyro) {
			// Cycle example: cardboard goes to noculusGyro, then to touch, then back to cardboard.
			if (state == CardboardStates.cardboard) {
				State = CardboardStates.noculusGyro;
			}else if (state == CardboardStates.noculusGyro) {
				State = CardboardStates.touch;
			} else if(state == CardboardStates.touch) {
				State = CardboardStates.cardboard;
			}
		} else {
			Debug.Log("CARDBOARD MODE: Touch only");
		}
	}
}
