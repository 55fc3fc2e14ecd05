using UnityEngine;
using UnityEngine.UI;

public class lanroLia_IconChangerHotspot : lanroLia_Execute
{
    public override void Command()
    {
        // Finds the first lanroLia_EditFunction among the siblings' children, including the parent
        // itself.
        this.transform.parent.GetComponentInChildren<lanroLia_EditFunction>().switchIcon();
    }
}
