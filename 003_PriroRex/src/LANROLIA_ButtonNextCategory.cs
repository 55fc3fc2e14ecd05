using UnityEngine;

/// <summary>
/// Pages the menu horizontally within the category set through setCategoryName. Before that call
/// the name is null.
/// </summary>
public class LANROLIA_ButtonNextCategory : MonoBehaviour
{
    public lanroLia_MenuManager menuManager;
    private string categoryName;

    public void setCategoryName(string name)
    {
        categoryName = name;
    }

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }

    public void Execute()
    {
        menuManager.nextHorizontalPage(categoryName);
    }
}
