using UnityEngine;

/// <summary>
/// Scales a loaded model so that its largest extent is the given size.
/// </summary>
public class lanroLia_ObjectScaler : MonoBehaviour
{
    public GameObject Scale3DObject(GameObject model, float size)
    {
        Renderer[] renderers = model.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
            return model;
        Bounds bounds = renderers[0].bounds;
        foreach (Renderer r in renderers)
            bounds.Encapsulate(r.bounds);
        float largest = Mathf.Max(bounds.size.x, Mathf.Max(bounds.size.y, bounds.size.z));
        if (largest > 0f)
            model.transform.localScale *= size / largest;
        return model;
    }
}
