using UnityEngine;

public class lanroLia_SetSortingLayer : MonoBehaviour
{
    public string layerName;

    // Use this for initialization
    void Start()
    {

        if (GetComponent<Renderer>() != null)
        {
            // Sorting order 0 places this renderer at the base of its layer.
            GetComponent<Renderer>().sortingLayerName = layerName;
            GetComponent<Renderer>().sortingOrder = 0;
        }
        else
        {
            //this occours on our 3dText-submitter
        }
    }
}
