/*
 * Drives a language picker for the tour download menu. From a list of cloud tours it shows only
 * the language buttons whose detection string appears in some tour's language tag. Selecting a
 * language passes the code to the menu, updates a label and saves the code in PlayerPrefs under
 * cstmr_lang. The whole picker and its opener button are hidden when disableLanguageSelection is
 * set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class lanroLia_LanguageSelector : MonoBehaviour
{
    public bool disableLanguageSelection = false;

    public lanroLia_TourDownloadMenu tourDownloadMenu;

    public LanguageSettings[] languages;

    public Text uiText;

    [HideInInspector]
    public bool showOnButtonUpdate = false;
    public GameObject languageButton;

    public void UpdateLanguageButtonList(List<lanroLia_ShareTour.CloudTourInfo> tours)
    {
        // Every button starts hidden, so only languages found in the current list stay visible.
        foreach (LanguageSettings ls in languages)
        {
            ls.button.gameObject.SetActive(false);
        }

        if (!disableLanguageSelection)
        {
            int validLanguageTours = 0;

            foreach (lanroLia_ShareTour.CloudTourInfo tourInfo in tours)
            {
                //правильная пролверка является "Language", проверки с именем для совместимости только
                if (tourInfo.Language != string.Empty)
                {
                    validLanguageTours++;
                    ActivateButtonsForLanguageString(tourInfo.Language);
                }
                else if(tourInfo.Name.ToUpper().Contains("___"))
                {
                    validLanguageTours++;
                    int index = tourInfo.Name.IndexOf("___");
                    // The tag runs from the first "___" to the end of the name; for example,
                    // "Castle___DE" gives "___DE", which activates a button whose detectionString
                    // is "DE".
                    string langString = tourInfo.Name.Substring(index);
                    ActivateButtonsForLanguageString(langString);
                }
            }

            // The opener button appears only if at least one tour carried a language tag.
            if (validLanguageTours == 0)
            {
                languageButton.SetActive(false);
            }
            else
            {
                languageButton.SetActive(true);
            }
            if (showOnButtonUpdate)
            {
                gameObject.SetActive(true);
            }
        }
        else
        {
            gameObject.SetActive(false);
            languageButton.SetActive(false);
        }
    }

    private void ActivateButtonsForLanguageString(string languageString)
    {
        Debug.Log("Activating Language: " + languageString);
        foreach (LanguageSettings ls in languages)
        {
            // Matching is by substring, so a short detectionString can match inside a longer tag.
            if (languageString.Contains(ls.detectionString))
            {
                ls.button.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Calls with one argument resolve to this overload and always refresh.
    /// </summary>
    public void SelectLanguage(string languageCode)
    {
        SelectLanguage(languageCode, true);
    }

    public void SelectLanguage(string languageCode, bool forceRefresh = true)
    {
        if (forceRefresh)
        {
            tourDownloadMenu.LanguageCode = languageCode;
        }
        else
        {
            tourDownloadMenu.SetLanguageCodeNonRefresh(languageCode);
        }

        // An empty code means no filter and is labelled All; a code with no matching entry leaves
        // the label as it was.
        if(languageCode == string.Empty)
        {
            uiText.text = "All";
        }
        else
        {
            foreach (LanguageSettings ls in languages)
            {
                if (ls.detectionString == languageCode)
                {
                    uiText.text = ls.displayString;
                    break;
                }
            }
        }

        // The choice is saved on every call, including the non-refreshing path.
        PlayerPrefs.SetString("cstmr_lang", languageCode);
        PlayerPrefs.Save();

        gameObject.SetActive(false);
        showOnButtonUpdate = false;
    }

    [Serializable]
    public class LanguageSettings
    {
        public GameObject button;
        public string detectionString;
        public string displayString;
    }
}
