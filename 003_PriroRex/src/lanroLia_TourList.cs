/*
 * Loads two preview sprites per available tour in Awake. It then instantiates one TourEntry prefab
 * per tour under tourListStartPoint and hands each entry its name, sprites and index. Entries call
 * back through changeTour with that index, and the picture-switching methods fan out to every
 * entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Video;

/// <summary>
/// Builds a grid of tour entries from the tours listed by lanroLia_XML. tours, previewImages1 and
/// previewImages2 must stay index-aligned.
/// </summary>
public class lanroLia_TourList : MonoBehaviour {

	private lanroLia_XML xml;
	private List<String> tours;
	private List<Sprite> previewImages1 = new List<Sprite>();
	private List<Sprite> previewImages2 = new List<Sprite>();
	public List<lanroLia_TourEntry> allTourEntries = new List<lanroLia_TourEntry>();

	public float xOffset;
	public float yOffset;
	public Transform tourListStartPoint;

	void Awake () {
		xml = FindObjectOfType<lanroLia_XML>();
		tours = xml.GetAviableTours();
		string path = lanroLia_SceneManager.DataFilePath;

		foreach(string tour in tours){
			// Previews come from DataFilePath + "/<tour>/1_1/1.jpg" and "/<tour>/1_2/1.jpg".
			Sprite image = loadImage("/"+tour+"/1_1/1.jpg");
			previewImages1.Add(image);
			Sprite image2 = loadImage("/"+tour+"/1_2/1.jpg");
			previewImages2.Add(image2);
		}


		createTourList();

	}
	void Start () {
		
	}
	void createTourList() {
		int horizontalCounter = 0;
		int verticalCounter = 0;
		for (int i = 0; i < tours.Count; i++){
			GameObject g = Instantiate(Resources.Load("TourEntry", typeof(GameObject))) as GameObject;
			g.transform.parent = tourListStartPoint;
			// Three entries per row, laid out toward negative x and y: index 0 sits at (0,0), 1 at
			// (-xOffset,0), 2 at (-2·xOffset,0) and 3 at (0,-yOffset).
			g.GetComponent<RectTransform>().localPosition = new Vector3(-horizontalCounter*xOffset, -verticalCounter*yOffset, 0f);
			g.GetComponent<RectTransform>().localRotation = Quaternion.identity;
			g.GetComponent<lanroLia_TourEntry>().initTourEntry(this,tours[i],previewImages1[i],previewImages2[i],i);
			allTourEntries.Add(g.GetComponent<lanroLia_TourEntry>());
			if (horizontalCounter < 2) {
				horizontalCounter++;
			} else {
                verticalCounter++;
                horizontalCounter = 0;
			}

		}


	}
	public List<string> getTourList() {
		return tours;
	}
		
	public void startSwitchingPictures() {
		foreach (lanroLia_TourEntry entry in allTourEntries) {
			entry.startSwitchingPicturesRandomly();

		}
	}
	public void stopSwitchingPictures() {
		foreach (lanroLia_TourEntry entry in allTourEntries) {
			entry.stopSwitchingPictures();

		}
	}
	public void changeTour(int index) {
		// index must be in range of tours, as handed to initTourEntry.
		xml.ChangeTour(tours[index], true);

	}
		
	private Sprite loadImage (string path){
		
		string StreamingAssetsPath = null;
		string WWWPath = String.Empty;
		Texture2D image = null;
		string pathToLoad = String.Empty;

		if(StreamingAssetsPath == null) {
			StreamingAssetsPath = lanroLia_SceneManager.DataFilePath;
			WWWPath = StreamingAssetsPath + path;
		}
		
		if(image == null) {
			
			pathToLoad = "file://" + WWWPath;
			WWW www = new WWW(pathToLoad);
			image = www.texture;
		}
		Debug.Log (pathToLoad);
		Sprite returnSprite = (Sprite)Sprite.Create (image, new Rect (0, 0, image.width, image.height), new Vector2 (0.5f, 0.5f));
		return returnSprite;
	}
}
