/*
 * Shows a logo on a plane that is created as a child of this object, textured from splash.png in
 * the tour data folder. Start first picks the fallback texture when the cpymngr.Get or LCL checks
 * fail, then builds the plane and calls LoadLogo. LoadLogo loads the file only while the static
 * texture is still null, then sizes the plane to the texture's aspect ratio.
 */
using UnityEngine;


public class lanroLia_SplashScreen : MonoBehaviour
{

    /// <summary>
    /// This field is static, so once it is set, later splash screens reuse it and skip the file
    /// load.
    /// </summary>
    public static Texture2D localTexture = null;

    private string[] filePaths;
    [SerializeField]
    Texture2D invalidTexture;


    string url = string.Empty;

    public static string appPath;
    public static string logoPath;

    public GameObject decal;
    void Start()
    {
        if (cpymngr.Get(lanroLia_SceneManager.ST, 6) || (!lanroLia_SceneManager.LCL("CSTM_LogoSplash")) || (!(cpymngr.Get(lanroLia_SceneManager.ST, 4) || cpymngr.Get(lanroLia_SceneManager.ST, 5))))
        {
            localTexture = invalidTexture;
            Debug.Log("Check License is Invalid:" + cpymngr.Get(lanroLia_SceneManager.ST, 6));
            Debug.Log("License does not contain splash: "+ (!lanroLia_SceneManager.LCL("CSTM_LogoSplash")));
            Debug.Log("Splashscreen is Invalid: "+ (!cpymngr.Get(lanroLia_SceneManager.ST, 4)));
            Debug.Log("Device is unlocked: "+ (!cpymngr.Get(lanroLia_SceneManager.ST, 5)));
        }

        // The paths are computed on the first Start only and shared by later instances.
        if (appPath == null)
        {
            appPath = lanroLia_SceneManager.DataFilePath;
            appPath = appPath + "/" + lanroLia_SceneManager.DataTourPath;
            logoPath = appPath + "/splash.png";
        }

        decal = GameObject.CreatePrimitive(PrimitiveType.Plane);
        decal.transform.position = transform.position;
        decal.transform.rotation = transform.rotation;
        decal.transform.localScale = transform.localScale;
        // Lifts the plane 0.002 units along its up axis so it sits just above this object's
        // surface.
        decal.transform.position += decal.transform.up * 0.002f;
        decal.name = "Splash";
        decal.transform.parent = transform;
        decal.GetComponent<Collider>().enabled = false;
        

        LoadLogo(logoPath);
    }

    void Update()
    {
    }

    void LoadLogo(string path)
    {
        if (localTexture == null)
        {
            url = "file://" + path;
            Debug.Log(url);
            WWW www = new WWW(url);

            while (!www.isDone) { }
            localTexture = www.texture;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.Log("Use invalid texture");
                localTexture = invalidTexture;
            }
        }


        float width = localTexture.width;
        float height = localTexture.height;

        Debug.Log("Width:" + width + " Height:" + height);

        float size_x = 1; 
        float size_z =1;
        size_x = transform.localScale.x;
        // Fits the texture inside the object's x and z scale. Example: at scale 10×10, a 1920×1080
        // image gives 10 × 5.625. A 1080×1920 image first gives z 17.8, which is over the limit,
        // so it becomes 5.625 × 10.
        size_z = transform.localScale.x * (height/width);
        if (size_z > transform.localScale.z)
        {
            size_z = transform.localScale.z;
            size_x = transform.localScale.z * (width/height);
        }


        // Unparenting first makes the new localScale a world scale, and reassigning the parent
        // keeps that world size.
        decal.transform.parent = null;
        decal.transform.localScale = new Vector3(size_x,1,size_z);
        decal.GetComponent<Renderer>().material.mainTexture = localTexture;
        decal.GetComponent<Renderer>().material.shader = (Shader.Find("Unlit/Transparent"));
        decal.transform.parent = transform;
    }
}
