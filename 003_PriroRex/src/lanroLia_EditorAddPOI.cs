/*
 * Asks for a headline and an optional subheadline in the input panel, then adds a point of
 * interest with both through the editor attribute saver.
 */
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_EditorAddPOI : lanroLia_iInputPanelActivator
{
    public lanroLia_InputManager inputManager;
    public lanroLia_PanelControl panelConrtolOfInputPanel;
    private string headline;
    private string subheadline;
    public lanroLia_EditorAttributeSaver editorAttributeSaver;

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public override void activateButton()
    {
        string[] headlines = { "Please enter a headline:", "(Optional) Please enter a subheadline" };
        string[] contents = { string.Empty, string.Empty };

        inputManager.init(headlines, contents, this, lanroLia_InputManager.typeOfContent.normal, "Empty headline");
        panelConrtolOfInputPanel.fadeIn();
    }

    /// <summary>
    /// Index 0 rejects an empty headline by returning false: for example, "" is refused while
    /// "Hall" is stored.
    /// </summary>
    public override bool receiveChangedInputContentAndCheckIfValid(int index, string content)
    {
        if (index == 0)
        {
            if (content.Length > 0)
            {
                headline = content;
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            // Index 1 reuses the headline stored by the index 0 call, so the fields must arrive in
            // that order, and any subheadline, even an empty one, completes the entry.
            subheadline = content;
            editorAttributeSaver.addPOI(headline, subheadline);
            return true;
        }
    }

    public override void inFadeOutCase()
    {
    }

    public override void activateButton(string content)
    {
    }
}
