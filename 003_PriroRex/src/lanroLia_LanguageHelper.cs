/*
 * Maps Unity's Application.systemLanguage to an upper-case two-letter code string, and falls back
 * to EN for anything without a case.
 */
using UnityEngine;

public class lanroLia_LanguageHelper
{
    /**
     * Get the 2 letter iso codes of the system language.
     */
   
    public static string Get2LetterISOCodeFromSystemLanguage()
    {
		// Nothing is cached; each call reads Application.systemLanguage again and walks the
		// switch.
		SystemLanguage systemLanguage = Application.systemLanguage;
		
        // EN stays for Unknown and for every SystemLanguage value the switch does not list, so the
        // method never returns an empty or null string.
        string retCode = "EN";
        
        // Each case only assigns a code, so their order has no effect; the codes are upper case,
        // and callers comparing against lower-case codes must normalise first.
        switch (systemLanguage)
        {
            case SystemLanguage.Afrikaans: { retCode = "AF"; break; }
            case SystemLanguage.Arabic: { retCode = "AR"; break; }
            case SystemLanguage.Basque: { retCode = "EU"; break; }
            case SystemLanguage.Belarusian: { retCode = "BY"; break; }
            case SystemLanguage.Bulgarian: { retCode = "BG"; break; }
            case SystemLanguage.Catalan: { retCode = "CA"; break; }
            // Unity's enum also has separate simplified and traditional Chinese values; neither
            // has a case here, so both return EN rather than ZH.
            case SystemLanguage.Chinese: { retCode = "ZH"; break; }
            case SystemLanguage.Czech: { retCode = "CS"; break; }
            case SystemLanguage.Danish: { retCode = "DA"; break; }
            case SystemLanguage.Dutch: { retCode = "NL"; break; }
            case SystemLanguage.English: { retCode = "EN"; break; }
            case SystemLanguage.Estonian: { retCode = "ET"; break; }
            case SystemLanguage.Faroese: { retCode = "FO"; break; }
            case SystemLanguage.Finnish: { retCode = "FI"; break; }
            case SystemLanguage.French: { retCode = "FR"; break; }
            case SystemLanguage.German: { retCode = "DE"; break; }
            case SystemLanguage.Greek: { retCode = "EL"; break; }
            case SystemLanguage.Hebrew: { retCode = "IW"; break; }
            case SystemLanguage.Hungarian: { retCode = "HU"; break; }
            case SystemLanguage.Icelandic: { retCode = "IS"; break; }
            case SystemLanguage.Indonesian: { retCode = "IN"; break; }
            case SystemLanguage.Italian: { retCode = "IT"; break; }
            case SystemLanguage.Japanese: { retCode = "JA"; break; }
            case SystemLanguage.Korean: { retCode = "KO"; break; }
            case SystemLanguage.Latvian: { retCode = "LV"; break; }
            case SystemLanguage.Lithuanian: { retCode = "LT"; break; }
            case SystemLanguage.Norwegian: { retCode = "NO"; break; }
            case SystemLanguage.Polish: { retCode = "PL"; break; }
            case SystemLanguage.Portuguese: { retCode = "PT"; break; }
            case SystemLanguage.Romanian: { retCode = "RO"; break; }
            case SystemLanguage.Russian: { retCode = "RU"; break; }
            case SystemLanguage.SerboCroatian: { retCode = "SH"; break; }
            case SystemLanguage.Slovak: { retCode = "SK"; break; }
            case SystemLanguage.Slovenian: { retCode = "SL"; break; }
            case SystemLanguage.Spanish: { retCode = "ES"; break; }
            case SystemLanguage.Swedish: { retCode = "SV"; break; }
            case SystemLanguage.Thai: { retCode = "TH"; break; }
            case SystemLanguage.Turkish: { retCode = "TR"; break; }
            case SystemLanguage.Ukrainian: { retCode = "UK"; break; }
            // Listed explicitly even though it gives the same result as the default.
            case SystemLanguage.Unknown: { retCode = "EN"; break; }
            case SystemLanguage.Vietnamese: { retCode = "VI"; break; }
        }
        return retCode;
    }
}
