using UnityEngine;

public class lanroLia_CheckIfTourButtonIsNeeded : MonoBehaviour
{
    private lanroLia_XML xml;

    // Start is called before the first frame update
    private void Start()
    {
        // Needs a lanroLia_XML instance in the scene. The flag is read once, so later changes do
        // not show or hide the button.
        xml = FindObjectOfType<lanroLia_XML>();
        if (xml.ShowTourButton)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
