using UnityEngine;

/// <summary>
/// Holds a model imported into a panel; the panel customizers destroy it when they fade out.
/// </summary>
public class ObjImport : MonoBehaviour
{
    public GameObject model;

    public void destroyModel()
    {
        if (model != null)
            Destroy(model);
        model = null;
    }
}
