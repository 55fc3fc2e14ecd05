/*
 * Scales the object equally on all three axes. Start and setOldSize take the size from
 * lanroLia_XML.crosshairColliderSizeFloat, while setNewSize applies a size the caller gives, e.g.
 * 2 gives scale (2, 2, 2).
 */
using UnityEngine;

public class lanroLia_CrosshairColliderSize : MonoBehaviour
{

    float oldSize;

    void Start()
    {
        oldSize = lanroLia_XML.crosshairColliderSizeFloat;
        setNewSize(oldSize);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void setNewSize(float newSize)
    {
        transform.localScale = new Vector3(newSize, newSize, newSize);
    }

    public void setOldSize()
    {
        oldSize = lanroLia_XML.crosshairColliderSizeFloat;
        transform.localScale = new Vector3(oldSize, oldSize, oldSize);
    }
}
