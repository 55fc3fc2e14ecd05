using System;
using System.Collections;
using UnityEngine;

//метод извлечения URL видео со страницы сайта
internal interface VideoParser {
    string GetVideoParserName ();
    string[] GetVideoParserSignatures ();
    bool TryNormalizeUrl (string url, out string normalizedUrl);
    /// <summary>
    /// A coroutine; the result goes to doneAction, not to a return value.
    /// </summary>
    IEnumerator Parse (string url, Action<string, ParsedVideoInfo[]> doneAction);
}
