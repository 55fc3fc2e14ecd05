using UnityEngine;
using System.Collections.Generic;  // Needed to use List
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;

public class lanroLia_SaveData : MonoBehaviour{

	//---------Level start stuff-----------

	//Saves item Data

	public static Dictionary<string, Dictionary<int, lanroLia_ItemBar.ItemSaveData>> itemsSaveData = new Dictionary<string, Dictionary<int, lanroLia_ItemBar.ItemSaveData> >();
	public static Dictionary<string, string> clVariables = new Dictionary<string, string>();
	static string path { get { return lanroLia_SceneManager.DataFilePath + "/" + lanroLia_SceneManager.DataTourPath +  "/cld.dat"; } }
	public static Dictionary<string, lanroLia_ItemBar.LevelSaveData> levelSaveData = new Dictionary<string, lanroLia_ItemBar.LevelSaveData>();
	// Use this for initialization
	void Start () {
	}
	void Awake(){
		Load();
	}
	// Update is called once per frame
	void Update () {
	}

	//method of saving data//
	public static void Save ()
	{
		BinaryFormatter binaryformatter = new BinaryFormatter (); // need to create a new binary format 
		FileStream file = File.Create (path); //to create the save file

		GameData data = new GameData ();
		//Custom data
		data.itemsSaveData = itemsSaveData;
		data.clVariables = clVariables;
		data.levelSaveData = levelSaveData;

		binaryformatter.Serialize (file, data);
		file.Close ();
	}
	//method of loading data//
	public static void Load () {
		if (File.Exists (path)) 
		{
		
			BinaryFormatter binaryformatter = new BinaryFormatter (); //we need to tell our program we are using a binary format again
			binaryformatter.Binder = new SaveDataBinder ();
			FileStream file = File.Open (path, FileMode.Open); //this time we are opening a file instead of creating one
			GameData data = (GameData)binaryformatter.Deserialize (file);
			
			//Custom data
			itemsSaveData = data.itemsSaveData;
			clVariables = data.clVariables;
			levelSaveData = data.levelSaveData;
			file.Close ();
		} 
	}	

	//Class to contain the data we are going to save.//
	[System.Serializable]
	class GameData 
	{
		public Dictionary<string, Dictionary<int, lanroLia_ItemBar.ItemSaveData>> itemsSaveData = new Dictionary<string, Dictionary<int, lanroLia_ItemBar.ItemSaveData>>();
		public Dictionary<string, string> clVariables = new Dictionary<string, string>();

		public Dictionary<string, lanroLia_ItemBar.LevelSaveData> levelSaveData = new Dictionary<string, lanroLia_ItemBar.LevelSaveData>();

	}

	//Only lets the save file create the game's own types, generic collections and simple values.//
	sealed class SaveDataBinder : SerializationBinder
	{
		public override System.Type BindToType (string assemblyName, string typeName)
		{
			System.Type type = System.Type.GetType (typeName + ", " + assemblyName);
			if (type == null || !IsAllowed (type))
			{
				throw new SerializationException ("Type not allowed in save data: " + typeName);
			}
			return type;
		}

		static bool IsAllowed (System.Type type)
		{
			if (type.IsArray)
			{
				return IsAllowed (type.GetElementType ());
			}
			if (type.IsGenericType)
			{
				foreach (System.Type argument in type.GetGenericArguments ())
				{
					if (!IsAllowed (argument))
					{
						return false;
					}
				}
				type = type.GetGenericTypeDefinition ();
			}
			if (typeof(System.Delegate).IsAssignableFrom (type))
			{
				return false;
			}
			if (type.Assembly == typeof(lanroLia_SaveData).Assembly)
			{
				return true;
			}
			if (type.Assembly != typeof(object).Assembly)
			{
				return false;
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(System.DateTime)
				|| type.Namespace == "System.Collections.Generic";
		}
	}

}
