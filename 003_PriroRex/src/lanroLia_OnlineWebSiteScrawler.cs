/*
 * Periodically downloads a web page with BestHTTP, cuts out the text between two marker strings
 * and shows it in a TextMesh. StartRefreshingData stores the settings and starts downloadData as a
 * coroutine. Each pass waits for the request, then updates the text and invokes the callback only
 * when both markers are found. It then waits refreshRateInSeconds and calls refreshData to start
 * the next pass. The loop goes on after failed requests too, and calling StartRefreshingData again
 * starts a second loop that shares the same fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_OnlineWebSiteScrawler : MonoBehaviour {

    private float refreshRateInSeconds;
    private TextMesh text;
    private System.Action callBack;

    string url = "http://www.livepopulation.com/country/india.html";
    string wordBeforeElement = string.Empty;
    string wordAfterElement = string.Empty;

    public void StartRefreshingData(string url, string stringBefore, string stringAfter, TextMesh textOutput, System.Action callBack, float refreshRate)
    {
        this.url = url;
        this.wordBeforeElement = stringBefore;
        this.wordAfterElement = stringAfter;
        this.text = textOutput;
        this.callBack = callBack;
        refreshRateInSeconds = refreshRate;
        refreshData();
    }

    void refreshData(){
        StartCoroutine( downloadData() );
    }

    IEnumerator downloadData () {
        // Start a download of the given URL
		var request = HTTPHelper.GetDefaultHttpRequest(url, BestHTTP.HTTPMethods.Get);
		request.Send();

        // Wait for the request to finish
        yield return StartCoroutine(request);

        if (request.Response != null)
        {
            string html = request.Response.DataAsText;
            if (HasError(request) || string.IsNullOrEmpty(html))
            {
				HTTPHelper.LogHttpRequestError(request);
            }
            else
            {
                // IndexOf returns -1 for a missing marker, so this index is only used after the
                // Contains check below. Example: for html "<b>42</b>" with markers "<b>" and
                // "</b>", the index is 0+3=3, restHTML is "42</b>", the end marker is found at 2
                // and the shown text is "42".
                int indexBeforeElement = html.IndexOf(wordBeforeElement) + wordBeforeElement.Length;
                string restHTML = html.Contains(wordBeforeElement) ? html.Substring(indexBeforeElement) : string.Empty;
                int indexAfterElement = restHTML.IndexOf(wordAfterElement);
                // A page without both markers leaves the text as it is until the next refresh.
                if (html.Contains(wordBeforeElement) && indexAfterElement >= 0)
                {
                    string webElement = restHTML.Substring(0, indexAfterElement);

                    text.text = webElement;

                    // The callback is called without a null check, so StartRefreshingData must be
                    // given a non-null one. An exception here ends the coroutine and with it the
                    // refresh loop.
                    callBack();
                }
            }
        }
        else
        {
            Debug.Log("WebsiteScrawler: Internet ConnectionCheck: request is null");
        }

        // Reached after success, error and missing response alike, so the page keeps being polled.
        yield return new WaitForSeconds(refreshRateInSeconds);
        refreshData();
    }

	public static bool HasError( BestHTTP.HTTPRequest request)
    {
		// Any request state ordered after Finished in the BestHTTP enum, a missing response, an
		// exception, or a 404 or 405 status counts as an error. Other status codes, such as 500,
		// let the page body be parsed.
		return request.State > BestHTTP.HTTPRequestStates.Finished ||
			   request.Response == null ||
			   request.Exception != null ||
			   request.Response.StatusCode == 404 || // Not found
			   request.Response.StatusCode == 405; // Method not allowed
    }
}
