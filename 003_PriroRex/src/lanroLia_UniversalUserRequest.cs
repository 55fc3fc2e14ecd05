using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Modal dialog reached through Instance. It serves one request at a time and hides itself again
/// after any button press.
/// </summary>
public class lanroLia_UniversalUserRequest : MonoBehaviour
{
	private static lanroLia_UniversalUserRequest instance;

	public Text headline;
	public Text question;
	public GameObject buttonLeft;
	public GameObject buttonCenter;
	public GameObject buttonRight;

	public delegate void RequestResponse(RequestButton pressed);
	public RequestResponse requestResponse;

	public enum RequestButton
	{
		left,
		center,
		right
	}

	bool isAnRequestActive;

	public static lanroLia_UniversalUserRequest Instance
	{
		get
		{
			if (instance == null)
			{
				Debug.LogWarning("Instance of lanroLia_UniversalUserRequest not set, trying to find it in current scene....");
				instance = FindObjectOfType<lanroLia_UniversalUserRequest>();
				if (instance == null)
				{
					Debug.LogError("Calling lanroLia_UniversalUserRequest.Instance but there's no lanroLia_UniversalUserRequest in current Scene!");
				}
			}
			return lanroLia_UniversalUserRequest.instance;
		}
		private set
		{
			lanroLia_UniversalUserRequest.instance = value;
		}
	}

	void Awake()
	{
		Instance = this;
		// Awake registers this instance and hides the window until Request shows it.
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The button index is cast to RequestButton: 0 is left, 1 center, 2 right. The window closes
	/// even when no delegate is set.
	/// </summary>
	public void ButtonPressed(int button)
	{
		Debug.Log("Button Pressed for Question: "+question.text+" ----> "+(RequestButton)button);
		if (requestResponse != null)
		{
			requestResponse((RequestButton)button);
		}
		else
		{
			Debug.LogError("No RequestResponse Delegate defined. Just closing Request Window.");
		}
		// The flag is cleared only after the callback returns, so a Request made from inside the
		// callback is refused.
		closeRequest();
	}

	/// <summary>
	/// Initilizes Request - Returns true if Request Window could be opened, false if one Request is currently active.
	/// </summary>
	/// <returns><c>true</c>, if request was opened, <c>false</c> otherwise.</returns>
	/// <param name="requestResponse">Method handling the Response of the User Input</param>
	/// <param name="headline">Headline of the Request Window</param>
	/// <param name="question">The Request Question</param>
	/// <param name="buttonLeftText">Name Button Left.</param>
	/// <param name="buttonCenterText">Name Button Center.</param>
	/// <param name="buttonRightText">Name Button Right.</param>
	public bool Request(RequestResponse requestResponse, string headline, string question, string buttonLeftText = null, string buttonCenterText = null, string buttonRightText = null)
	{
		// A second request while one is open is refused, not queued.
		if (isAnRequestActive)
		{
			return false;
		}

		isAnRequestActive = true;
		this.gameObject.SetActive(true);

		this.requestResponse = requestResponse;
		this.headline.text = headline;
		this.question.text = question;
		AssignButtonValues(buttonLeft,buttonLeftText);
		AssignButtonValues(buttonCenter,buttonCenterText);
		AssignButtonValues(buttonRight,buttonRightText);

		return true;
	}

	/// <summary>
	/// A null text hides the button. An empty string still shows it, with no label.
	/// </summary>
	void AssignButtonValues(GameObject button, string text)
	{
		if (text == null)
		{
			button.SetActive(false);
		}
		else
		{
			button.SetActive(true);
			button.GetComponentInChildren<Text>().text = text;
		}
	}

	void closeRequest()
	{
		this.gameObject.SetActive(false);
		isAnRequestActive = false;
	}
}
