using System.Collections;
using UnityEngine.UI;
using UnityEngine;

/**
 * Load Logo Image 
 */
public class lanroLia_LocationScriptLogoLoader : MonoBehaviour {


    [SerializeField]
    private Texture2D invalidTexture;

    // Use this for initialization
    void Start () {

		StartCoroutine(loadLogoImage("/" + lanroLia_SceneManager.DataTourPath + "/logo.png"));
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator loadLogoImage(string path)
    {
		Texture2D localTexture = null; 

		// The fallback is chosen up front, and the file read is skipped, when the index-6 check
		// passes, when the CSTM_LogoSplash check fails, or when neither the index-3 nor the
		// index-5 check passes.
		if (cpymngr.Get (lanroLia_SceneManager.ST, 6) 
			|| !lanroLia_SceneManager.LCL ("CSTM_LogoSplash") 
			|| !(cpymngr.Get (lanroLia_SceneManager.ST, 3) 
			|| cpymngr.Get (lanroLia_SceneManager.ST, 5))) 
		{
			localTexture = invalidTexture;
		}

        string appPath = null;
		string logoPath = string.Empty;

		string url = string.Empty;

		Debug.Log("Load: "+path);

        if (appPath == null) {
            appPath = lanroLia_SceneManager.DataFilePath;
            logoPath = appPath + path;
        }

        if (localTexture == null) {

            url = "file://" + logoPath;

            Debug.Log("location url"+url);
            WWW www = new WWW(url);
            // Spins until the request finishes, so the texture is ready before the coroutine's
            // first yield and the whole load completes inside Start.
            do { } while (!www.isDone);
            Debug.Log("Logo created");
            localTexture = www.texture;

            // Check if loading failed
            if (string.IsNullOrEmpty(www.error)) {
            } else {
                Debug.LogError("Couldn't Load Logo: " + www.error);
				localTexture = invalidTexture;
            }
        }

        // The rect spans the whole texture and the pivot (0.5, 0.5) centres it, so a 256x128 logo
        // gives a 256x128 sprite.
        Sprite logo = Sprite.Create(localTexture, new Rect(0.0f, 0.0f, localTexture.width, localTexture.height), new Vector2(0.5f, 0.5f));

        GetComponent<Image>().sprite = logo;
        yield return null;
    }

}
