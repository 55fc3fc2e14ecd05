/*
 * Mutable field holder for an id, category data, a flag and name.
 */
using UnityEngine;

public class lanroLia_DropLocationAttributesStruct
{
    public string id;
    public string categoryName;
    public bool isCategory;
    public string categoryPath;
    public string locOrCatName;
}
