/*
 * Holds one switch entry's location name and ID, a category flag and a category path, all set by
 * the constructor.
 */
using UnityEngine;

public class lanroLia_SwitchEntryStruct {

	public string locationName;
	public string locationID;
	public bool isCategory;
	public string categoryPath;

	public lanroLia_SwitchEntryStruct(string locationName, string locationID, bool isCategory, string categoryPath) {
		this.locationName = locationName;
		this.locationID = locationID;
		this.isCategory = isCategory;
		this.categoryPath = categoryPath;
	}
}
