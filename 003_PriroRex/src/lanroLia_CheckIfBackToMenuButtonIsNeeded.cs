using UnityEngine;

public class lanroLia_CheckIfBackToMenuButtonIsNeeded : MonoBehaviour
{
    // Start is called before the first frame update
    private void Start()
    {
        // Visibility is set once at start from the XML setting.
        gameObject.SetActive(lanroLia_XML.showBackToMenuButton);
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
