/*
 * Configures one settings row in the editor menu, based on flags in the settings record, as either
 * a text input or a toggle button, and writes changes to the editor attribute saver. Toggle rows
 * step through the allPossibleSettings dictionary by position. currentToggleIndex holds that
 * position; the dictionary value is shown on the button and its key is saved as the current
 * setting. Custom rows route the same toggle or input event to welcome text, picture time, license
 * or editor password handling instead of the generic save. initAttributes must run before the
 * toggle and input handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class lanroLia_MenuEditorAttributesForSettings : MonoBehaviour
{
    lanroLia_EditorAttributeSaver eas;

    private lanroLia_SettingsAttributesStruct settingsAttributesStruct;

    public GameObject toggleButton;

    public GameObject inputButton;
    public lanroLia_ChangeSettingName changeSettingName;

    public Text toggleButtonText;
    /// <summary>
    /// Position in allPossibleSettings of the option shown on the toggle. It equals the
    /// dictionary's count when the stored key was not found, and the next toggle wraps that to 0.
    /// </summary>
    private int currentToggleIndex;

    public lanroLia_ToolTippDependendButton toolTipOfToggle;
    public lanroLia_ToolTippDependendButton toolTipOfInput;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Plain settings become either an input field or a toggle. For custom rows, the first true
    /// flag wins, in this order: welcome text, picture time, start license, licenses, editor
    /// password. Custom rows always fill the toggle tooltip, and the editor password branch also
    /// fills the input tooltip.
    /// </summary>
    public void initAttributes(lanroLia_SettingsAttributesStruct settingsAttributesStruct, lanroLia_EditorAttributeSaver editorAttributeSaver)
    {
        eas = editorAttributeSaver;
        this.settingsAttributesStruct = settingsAttributesStruct;
        if (!settingsAttributesStruct.isCustomButton)
        {
            if (settingsAttributesStruct.isInputField)
            {
                toolTipOfInput.headline = settingsAttributesStruct.toolTippHeadline;
                toolTipOfInput.content = settingsAttributesStruct.toolTippContent;

                inputButton.SetActive(true);
                toggleButton.SetActive(false);
                // The input field starts with the setting's category and its current value.
                changeSettingName.init(settingsAttributesStruct.category, settingsAttributesStruct.currentSetting);
            }
            else
            {
                toolTipOfToggle.headline = settingsAttributesStruct.toolTippHeadline;
                toolTipOfToggle.content = settingsAttributesStruct.toolTippContent;

                inputButton.SetActive(false);
                toggleButton.SetActive(true);

                // Looks up the position of the saved key and applies it, which also saves the
                // setting again. An unknown key yields the count, which is shown as Invalid.
                setCurrentSetting(getIndexOfDictonaryKey(settingsAttributesStruct.allPossibleSettings, settingsAttributesStruct.currentSetting));
            }
        }
        else
        {
            toolTipOfToggle.headline = settingsAttributesStruct.toolTippHeadline;
            toolTipOfToggle.content = settingsAttributesStruct.toolTippContent;
            if (settingsAttributesStruct.showWelcomeText)
            {
                inputButton.SetActive(false);
                toggleButton.SetActive(true);
                int welcomeIndex = getIndexOfDictonaryKey(settingsAttributesStruct.allPossibleSettings, settingsAttributesStruct.currentSetting);
                // getIndexOfDictonaryKey returns the count when the key is missing; for example, 3
                // options and an unknown key give 3. That case shows Invalid instead of reaching
                // ElementAt with an out-of-range position, and keeps 3 so the next toggle wraps to
                // 0.
                if (welcomeIndex < settingsAttributesStruct.allPossibleSettings.Count)
                {
                    changeShowWelcomeText(welcomeIndex);
                }
                else
                {
                    currentToggleIndex = welcomeIndex;
                    toggleButtonText.text = "Invalid";
                }
            }
            else if (settingsAttributesStruct.isPictureTime)
            {
                inputButton.SetActive(false);
                toggleButton.SetActive(true);
                int pictureTimeIndex = getIndexOfDictonaryKey(settingsAttributesStruct.allPossibleSettings, settingsAttributesStruct.currentSetting);
                if (pictureTimeIndex < settingsAttributesStruct.allPossibleSettings.Count)
                {
                    changePictureTime(pictureTimeIndex);
                }
                else
                {
                    currentToggleIndex = pictureTimeIndex;
                    toggleButtonText.text = "Invalid";
                }
            }
            else if (settingsAttributesStruct.startLicense)
            {
                inputButton.SetActive(false);
                toggleButton.SetActive(true);
                // This row only opens the license: its label is fixed and it uses no option list.
                toggleButtonText.text = "Show License";
            }
            else if (settingsAttributesStruct.licenses)
            {
                toolTipOfToggle.headline = settingsAttributesStruct.toolTippHeadline;
                toolTipOfToggle.content = settingsAttributesStruct.toolTippContent;
                inputButton.SetActive(false);
                toggleButton.SetActive(true);
                // Fixed label and input title. Toggling this row only moves the index, because
                // toggleFieldText has no branch for it.
                toggleButtonText.text = "tourmaker.example/terms";
                changeSettingName.init("Licenses & Privacy Policy", string.Empty);
            }
            else if (settingsAttributesStruct.editorPassword)
            {
                toolTipOfInput.headline = settingsAttributesStruct.toolTippHeadline;
                toolTipOfInput.content = settingsAttributesStruct.toolTippContent;
                inputButton.SetActive(true);
                toggleButton.SetActive(false);
                // The input field starts with the password text that the scene manager returns for
                // display.
                changeSettingName.init("Change Editor password", lanroLia_SceneManager.GetCurrentOnlineEditorPasswordForDisplay());
            }
        }
    }

    /// <summary>
    /// Applies the option at the given position: shows its value, stores its key and saves it under
    /// the category and setting name. A position at or past the count only shows Invalid and saves
    /// nothing.
    /// </summary>
    private void setCurrentSetting(int currentSetting)
    {
        currentToggleIndex = currentSetting;
        if (settingsAttributesStruct.allPossibleSettings.Count > currentSetting)
        {
            toggleButtonText.text = settingsAttributesStruct.allPossibleSettings.ElementAt(currentSetting).Value;
            settingsAttributesStruct.currentSetting = settingsAttributesStruct.allPossibleSettings.ElementAt(currentSetting).Key;
            eas.setSettingAttribute(settingsAttributesStruct.category, settingsAttributesStruct.settingName, settingsAttributesStruct.currentSetting);
        }
        else
        {

            toggleButtonText.text = "Invalid";
        }
        
    }

    /// <summary>
    /// Plain settings save the typed text as it is. Among custom rows, only the editor password
    /// uses the text, and it goes to the scene manager rather than the saver; other custom rows
    /// ignore input.
    /// </summary>
    public void changeInputfieldText(string text)
    {
        if (!settingsAttributesStruct.isCustomButton)
        {
            settingsAttributesStruct.currentSetting = text;
            eas.setSettingAttribute(settingsAttributesStruct.category, settingsAttributesStruct.settingName, settingsAttributesStruct.currentSetting);
        }
        else if (settingsAttributesStruct.editorPassword)
        {
            lanroLia_SceneManager.SetEditorPassword(text);
        }
    }

    /// <summary>
    /// Advances one position and wraps to 0 past the end; with 3 options, 2 becomes 3 and wraps to
    /// 0. With no dictionary the index just keeps growing. Each handler below is reached only for
    /// its own kind of row.
    /// </summary>
    public void toggleFieldText()
    {
        currentToggleIndex += 1;
        if (settingsAttributesStruct.allPossibleSettings != null &&
            currentToggleIndex >= settingsAttributesStruct.allPossibleSettings.Count)
        {
            currentToggleIndex = 0;
        }

        if (!settingsAttributesStruct.isCustomButton)
        {
            setCurrentSetting(currentToggleIndex);
        }
        else if (settingsAttributesStruct.showWelcomeText)
        {
            changeShowWelcomeText(currentToggleIndex);
        }
        else if (settingsAttributesStruct.isPictureTime)
        {
            changePictureTime(currentToggleIndex);
        }
        else if (settingsAttributesStruct.startLicense)
        {
            startLicense();
        }

    }

    public void startLicense()
    {
        eas.startLicense();
    }

    public void changePictureTime(int currentSetting)
    {
        currentToggleIndex = currentSetting;
        // Unlike setCurrentSetting, there is no range check here. The callers in this class pass
        // only positions below the count.
        toggleButtonText.text = settingsAttributesStruct.allPossibleSettings.ElementAt(currentSetting).Value;
        settingsAttributesStruct.currentSetting = settingsAttributesStruct.allPossibleSettings.ElementAt(currentSetting).Key;
        eas.changePictureTime(settingsAttributesStruct.currentSetting);
    }

    public void changeShowWelcomeText(int currentSetting)
    {
        currentToggleIndex = currentSetting;
        toggleButtonText.text = settingsAttributesStruct.allPossibleSettings.ElementAt(currentSetting).Value;
        settingsAttributesStruct.currentSetting = settingsAttributesStruct.allPossibleSettings.ElementAt(currentSetting).Key;
        eas.changeShowWelcomeText(settingsAttributesStruct.currentSetting);
    }

    /// <summary>
    /// Walks the dictionary in enumeration order and returns the position of the first matching
    /// key. ElementAt uses the same order, so these positions stay valid for later ElementAt calls
    /// while the dictionary is unchanged. A missing key logs an error and returns the count.
    /// </summary>
    private int getIndexOfDictonaryKey(Dictionary<string, string> dictonary, string key)
    {
        int index = 0;
        foreach (KeyValuePair<string, string> pair in dictonary)
        {
            if (dictonary.ElementAt(index).Key == key)
            {
                return index;
            }
            index++;
        }
        Debug.LogError("No key found: " + key);
        return index;
    }
}
