/*
 * At start, sets up the BestHTTP manager with full logging and an authenticated global proxy, then
 * sends one request with caching off. It waits for the request by yielding it as a coroutine, then
 * logs the response body.
 */
using UnityEngine;
using System.Collections;
using BestHTTP;
using BestHTTP.Authentication;

public class ProxyTest : MonoBehaviour
{
    IEnumerator Start()
    {
		BestHTTP.HTTPManager.Setup();
    	BestHTTP.HTTPManager.Logger.Level = BestHTTP.Logger.Loglevels.All;
    	BestHTTP.HTTPManager.Proxy = new BestHTTP.HTTPProxy(new System.Uri("http://192.168.0.216:8888"), new Credentials("proxyuser", "<PROXY_PASSWORD>"), true,true,true);
    	
    	BestHTTP.HTTPRequest req = new HTTPRequest(new System.Uri("https://www.google.de"));
    	req.DisableCache = true;
		req.Send();
		yield return StartCoroutine(req);
		
		Debug.Log(req.Response.DataAsText);
    }


    void Update()
    {
    }
}
