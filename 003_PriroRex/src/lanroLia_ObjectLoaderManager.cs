using UnityEngine;

/// <summary>
/// Holds the 3D model loader (the lanroLia_iObjectLoader beside it, lanroLia_TriLibLoader) and the
/// shaders that a model can be switched to. The loader is initialized once, so the models that it
/// keeps survive later Init calls.
/// </summary>
public class lanroLia_ObjectLoaderManager : MonoBehaviour
{
    public Shader[] customShaders;

    public lanroLia_iObjectLoader CurrentLoader { get; private set; }

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        if (CurrentLoader != null)
            return;
        CurrentLoader = GetComponent<lanroLia_iObjectLoader>();
        CurrentLoader.Init(this);
    }
}
