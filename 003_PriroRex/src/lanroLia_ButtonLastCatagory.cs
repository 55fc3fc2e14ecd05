using UnityEngine;

/// <summary>
/// This class holds no behaviour in its code.
/// </summary>
public class lanroLia_ButtonLastCatagory : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
