/*
 * Holds one rotatable-object hotspot's settings. init applies visibility, material and
 * description, and for modelIndex 4 it loads a runtime model under runtime3DModelParent. Command
 * copies the view settings into the rotatable panel's customizer, fades that panel in and notifies
 * the optional network sync. deactivate reports the fade-out and closes the model view.
 * BeforeDestroy hands a loaded model back to the loader when models are loaded at start.
 */
using UnityEngine;

public class lanroLia_btnActivateRotatableR3D : lanroLia_Execute
{
    public lanroLia_PanelControlRotatableCustomizer rotatableR3DPanelControllCustomizer;

    public bool realtime3D;
    public lanroLia_PanelControl panelControl;
    public float distance;
    public float lookRadius;
    public float tiltRadius;
    public float rotationSpeed;
    public float closeRadius;
    public int modelIndex;
    public bool invisible;
    public string runtimePath;

    public float ObjScale = .01f;
    public Vector3 ObjPosition = Vector3.zero;
    public Vector3 ObjRotation = Vector3.zero;

    private lanroLia_ObjectLoaderManager objLoader;
    public int shaderIndex;
    public Transform runtime3DModelParent;
    private lanroLia_NetToolRotatableObjectSync netToolSync;
    private GameObject currentloadedObject;

    public bool allowRotX;
    public bool allowRotY;
    public bool allowRotZ;
    public Material customMaterial;
    public string description;

    private lanroLia_CameraManager mpc;

    private void Awake()
    {
        objLoader = FindObjectOfType<lanroLia_ObjectLoaderManager>();
    }

    private void Start()
    {
        netToolSync = FindObjectOfType<lanroLia_NetToolRotatableObjectSync>();
        mpc = FindObjectOfType<lanroLia_CameraManager>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Call after the fields are set and after Awake, since the model branch needs objLoader; it
    /// also expects a TextMesh child.
    /// </summary>
    public void init()
    {
        if (invisible)
        {
            GetComponent<lanroLia_RotatableObjectEdit>().setObjectInvisible();
        }

        if (customMaterial != null)
        {
            GetComponent<Renderer>().material = customMaterial;
        }
        TextMesh editorText = GetComponentInChildren<TextMesh>();
        if (description != null && description.Length > 0)
        {
            editorText.text = description;
        }
        else
        {
            // Without a description the text object is destroyed, not just emptied.
            Destroy(editorText.gameObject);
        }

        if (modelIndex == 4)
        {
            objLoader.Init();
            // For example, DataFilePath "Data", DataTourPath "Tour1" and runtimePath "m.obj" give
            // "Data/Tour1/m.obj", and the same path is then used to fetch the loaded object.
            string completePath = lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath + "/" + runtimePath;
            objLoader.CurrentLoader.LoadObject(completePath, shaderIndex);

            Debug.Log("Setting positions etc.");
            currentloadedObject = objLoader.CurrentLoader.GetObject(completePath);
            if (currentloadedObject != null)
            {
                // Assigning transform.parent keeps the world transform, so the local scale is
                // saved first and restored afterwards to keep the model's own size under the new
                // parent.
                Vector3 cachedLocalScale = currentloadedObject.transform.localScale;

                currentloadedObject.transform.parent = runtime3DModelParent;
                currentloadedObject.transform.localScale = cachedLocalScale;
                currentloadedObject.transform.localPosition = Vector3.zero;
                currentloadedObject.SetActive(true);
                currentloadedObject.transform.localRotation = Quaternion.Euler(ObjRotation);
            }
        }
    }

    public void BeforeDestroy()
    {
        // Only when models are loaded at start is the object moved out of runtime3DModelParent,
        // back under the loader's transform, and hidden.
        if (currentloadedObject != null && lanroLia_XML.load3DModelsAtStart)
        {
            Debug.Log("Setting positions Destroying.");

            Vector3 localScale = currentloadedObject.transform.localScale;
            currentloadedObject.transform.parent = objLoader.CurrentLoader.GetLoaderTransform();
            currentloadedObject.transform.localScale = localScale;
            currentloadedObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
    }

    public override void Command()
    {
        // The sync is optional; when present, it receives the current location id, this hotspot's
        // index and the left camera rotation.
        if (netToolSync != null)
            netToolSync.OnFadeIn(lanroLia_SceneManager.currentId, GetComponent<lanroLia_EditFunction>().hotspotIndex, mpc.LeftCamera.transform.rotation);
        rotatableR3DPanelControllCustomizer.r3D = realtime3D;
        rotatableR3DPanelControllCustomizer.distance = distance;
        rotatableR3DPanelControllCustomizer.lookRadius = lookRadius;
        rotatableR3DPanelControllCustomizer.tiltRadius = tiltRadius;
        rotatableR3DPanelControllCustomizer.rotationSpeed = rotationSpeed;
        rotatableR3DPanelControllCustomizer.closeRadius = closeRadius;
        rotatableR3DPanelControllCustomizer.modelIndex = modelIndex;
        rotatableR3DPanelControllCustomizer.allowRotX = allowRotX;
        rotatableR3DPanelControllCustomizer.allowRotY = allowRotY;
        rotatableR3DPanelControllCustomizer.allowRotZ = allowRotZ;

        panelControl.fadeIn();
    }

    public void deactivate()
    {
        if (netToolSync != null)
            netToolSync.OnFadeOut(lanroLia_SceneManager.currentId, GetComponent<lanroLia_EditFunction>().hotspotIndex, mpc.LeftCamera.transform.rotation);
        // Closing goes through the lanroLia_RotatableR3DModel component on the customizer's object
        // rather than through the panel control.
        rotatableR3DPanelControllCustomizer.GetComponent<lanroLia_RotatableR3DModel>().close();
    }
}
