using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class lanroLia_TourManager : MonoBehaviour {
	
	/// <summary>
	/// Each path index doubles as a chapter number for the chapter buttons.
	/// </summary>
	public CameraPathAnimator[] movePaths;	// Pfade, an welchen entlang wir uns bewegen
	Transform				cameraBase;
	lanroLia_Fade				fade;

	int						currentMovePathTarget;
	Vector3					currentMoveTargetPosition;

	public Transform		trail;
	/// <summary>
	/// Parallel to movePaths: index i holds the copy of movePaths[i] that animates the trail.
	/// </summary>
	List<CameraPathAnimator>	drawPaths 		= new List<CameraPathAnimator>();	// GameObject mit MeshTrail-Komponente; Objekte, welche die Linie zeichnen
	private bool			currentlyOnTour;
	/// <summary>
	/// -1 means no path yet, so the first next call selects path 0.
	/// </summary>
	int						currentPathIndex 	= -1;
	public bool				changeOrientation = true;

	// Chapterbutton management: Only show current chapters button
	lanroLia_ChapterDependendButton[] allChapterButtons;

	public bool CurrentlyOnTour
	{
		get{
			return currentlyOnTour;
		}
		set{
			currentlyOnTour = value;
		}
	}

	// Use this for initialization
	void Start()
	{
		cameraBase = FindObjectOfType<lanroLia_CameraManager> ().transform;
		fade = FindObjectOfType<lanroLia_Fade> ();

		// Find all relevant objects
		allChapterButtons = FindObjectsOfType<lanroLia_ChapterDependendButton>();
	}


	public void startPosition(int chapter)
	{
		// Position at "begin" of this path
		moveToStartPositionImmediately (chapter);
	}


	void Awake()
	{
		// Erstelle Animationen fþr die MeshTrails
		initDrawPaths();
	}

	// Chapter Buttons management

	public void disableAllCurrentChapterButtons()
	{
		// Disable all current buttons so that they do not stay and jump away. Starting from the start is important!
		foreach(lanroLia_ChapterDependendButton currentButton in allChapterButtons)
		{
			currentButton.disableButton ();
		}
	}

	public void showCurrentChapterButtons()
	{
		Debug.Log ("Fade in current buttons: " + currentMovePathTarget);

		onlyShowTheCurrentChapterButtons (currentMovePathTarget);
	}

	void onlyShowTheCurrentChapterButtons(int chapterNumber)
	{
		// shows all buttons that reference the chapter number
		foreach(lanroLia_ChapterDependendButton currentButton in allChapterButtons)
		{
			// This button belongs to a chapter
			currentButton.onlyShowIfNeeded(chapterNumber);
		}
	}

	// Further buttons are the functions

	public void nextPath()
	{
		// Wraps past the last path to 0, e.g. with 3 paths, index 2 goes to 0.
		currentPathIndex++;

		Debug.Log("CurrentPath: " + currentPathIndex + " Length: " + movePaths.Length);
		if (currentPathIndex >= movePaths.Length) {
			currentPathIndex = 0;
		}

		moveAlongPath(currentPathIndex);
	}

	public void nextPathWithFade()
	{
		currentPathIndex++;

		Debug.Log("CurrentPath: " + currentPathIndex + " Length: " + movePaths.Length);
		if (currentPathIndex >= movePaths.Length) {
			currentPathIndex = 0;
		}

		fadeOutAndTeleportToDrawPath(currentPathIndex);
	}

	public void lastPath()
	{
		currentPathIndex--;
		if (currentPathIndex < 0) {
			currentPathIndex = movePaths.Length-1;
		}

		moveAlongPath(currentPathIndex);
	}

	// Beendet die Bewegung, wenn Zielpunkt erreicht

	void Update() 
	{
		if (currentlyOnTour) {
			checkIfMovementIsOver ();
		}
	}

	void checkIfMovementIsOver()
	{
		Debug.Log ("Camerapositon: " + cameraBase.position+"currentMoveTarget; "+currentMoveTargetPosition);
		// Exact Vector3 equality; the end is only detected once the camera reaches point 1 of the
		// path.
		if (cameraBase.position == currentMoveTargetPosition) {

			Debug.Log ("CurrentPath: " + currentMovePathTarget);
			onlyShowTheCurrentChapterButtons(currentMovePathTarget);


			currentlyOnTour = false;// signal end of movement

			// Both the move path and its draw copy must carry a lanroLia_Path.
			movePaths[currentMovePathTarget].GetComponent<lanroLia_Path>().OnAnimationIsOver();

			drawPaths[currentMovePathTarget].GetComponent<lanroLia_Path>().OnAnimationIsOver();

		}
	}

	void OnDestroy(){
	}

	// 0000000000000000000 DRAWING AROUND AND IN PANORAMAS 0000000000000000000

	void initDrawPaths()
	{
		int nr = 0;
		foreach(CameraPathAnimator currentMovePath in movePaths)
		{
			// The copy is lowered by 0.75 units so the trail line runs below the camera.
			GameObject newDrawPath = Instantiate (currentMovePath.gameObject, currentMovePath.transform.position, currentMovePath.transform.rotation) as GameObject;
			newDrawPath.transform.parent = this.transform;
			newDrawPath.transform.Translate(new Vector3(0,-0.75f,0));

			drawPaths.Add(newDrawPath.GetComponent<CameraPathAnimator>());
			nr++;
		}
	}

	// Bewegt Kamera SOFORT zum Anfang des anzufahrenden Pfads
	public void moveToStartPositionImmediately(int pathID)
	{
		Debug.Log ("Move to position: " + pathID);
		currentMovePathTarget = pathID;
		// Uses point 1 of the path as the start position, the same target moveAlongPath watches
		// for.
		Vector3 pos = movePaths[pathID].GetComponent<CameraPath>().GetPoint(movePaths[currentMovePathTarget].GetComponent<CameraPath>().GetPointNumber(1)).localPosition;	// Zielposition berechnen
		Quaternion newRot = new Quaternion ();
		newRot.eulerAngles = movePaths [pathID].GetComponent<lanroLia_Path> ().lastOrientation;

		cameraBase.localRotation = newRot;
		cameraBase.position = pos;	// Setze Kamera an Start des Pfads
		cameraBase.GetComponent<lanroLia_UserMovement> ().enableGravity = false;
		onlyShowTheCurrentChapterButtons(pathID);
	}

	// Bewegt Kamera zum Anfang des anzufahrenden Pfads
	public void moveAlongPath(int pathID)
	{
		// Ignored while a movement runs, so a second request cannot start a parallel coroutine.
		if (!currentlyOnTour) {	// Stelle sicher, dass man nich Åberall hinspringen kann

			disableAllCurrentChapterButtons();


			Debug.Log ("TargetPathID: " + pathID);
			currentMovePathTarget = pathID;	// Update current target

			currentMoveTargetPosition = movePaths[currentMovePathTarget].GetComponent<CameraPath>().GetPoint(movePaths[currentMovePathTarget].GetComponent<CameraPath>().GetPointNumber(1)).localPosition;	// Zielposition berechnen

			// If character controller is enabled, objects will collide and reposition the camera -> this leads to problems
			cameraBase.GetComponent<CharacterController>().enabled = false;

			// Bewege Kamera an Anfang des Pfads
			StartCoroutine(moveToStartPosition(pathID, 2f, 8f));

			// Set after StartCoroutine, but the coroutine only yields, so Update sees the flag
			// before any frame of movement.
			currentlyOnTour = true;
		}
	}

	// Fêr erste Rotation
	IEnumerator moveToStartPosition(int pathID, float speed, float waitTime)
	{
		// Point 0 is the approach point; rotation and movement run until both exactly match it.
		Vector3 targetPosition = movePaths [pathID].GetComponent<CameraPath> ().GetPoint (movePaths [currentMovePathTarget].GetComponent<CameraPath> ().GetPointNumber (0)).localPosition;
		Quaternion newRotation = new Quaternion ();
		newRotation.eulerAngles = movePaths [pathID].GetComponent<lanroLia_Path> ().firstOrientation;
		Quaternion targetRotation = newRotation;

		if(changeOrientation){
			while (cameraBase.rotation != targetRotation || cameraBase.position != targetPosition) {
				// Rotation speed is 2 * speed degrees per second, movement 0.5 * speed units per
				// second; with speed 2 that is 4 and 1.
				cameraBase.localRotation = Quaternion.RotateTowards(cameraBase.rotation, targetRotation, Time.deltaTime * speed * 2f);
				cameraBase.position = Vector3.MoveTowards(cameraBase.position, targetPosition, Time.deltaTime * speed * 0.5f);

				yield return 0;
			}
		}else{
			while (cameraBase.position != targetPosition) {
				cameraBase.position = Vector3.MoveTowards(cameraBase.position, targetPosition, Time.deltaTime * speed * 0.5f);

				yield return 0;
			}
		}

		float timer = 0;

		// Fge auffÅllige blaue Linie hinzu als Orientierung
		drawPath(pathID);

		// Wartet eine bestimmte Zeit, bis Kameragang beginnt
		while (timer <= waitTime) {
			// Timer runs at double speed, so waitTime 8 waits about 4 seconds.
			timer += Time.deltaTime*2;

			yield return 0;
		}

		moveAlongPathAfterRotation(pathID);
	}

	// Kamera bewegen
	void moveAlongPathAfterRotation(int pathID)
	{
		movePaths [pathID].setAnimationObject (cameraBase);
		movePaths [pathID].Play ();
	}

	// zeichnet Pfad
	public void drawPath(int pathID)
	{
		// Skalieren
		drawPaths [pathID].pathSpeed = movePaths [pathID].pathSpeed*2;

		// start animation
		drawPaths [pathID].setAnimationObject (trail);
		drawPaths [pathID].Play ();
	}

	public void movingIsOver()
	{
		currentlyOnTour = false;

		// Set correct currentTarget if chapter change is triggered
		int nextTargetIndex = currentPathIndex+ 1;
		if(nextTargetIndex >= movePaths.Length)
			nextTargetIndex = 0;
		
		onlyShowTheCurrentChapterButtons(nextTargetIndex);
	}

	public void fadeOutAndTeleportToDrawPath(int pathID)
	{
		// Make sure no fade is running!
		if (!currentlyOnTour) {
			// Target is stored before the fade because teleportToDrawPath reads it in the fade
			// callback.
			currentMovePathTarget = pathID;
			onlyShowTheCurrentChapterButtons(pathID);

			cameraBase.GetComponent<lanroLia_UserMovement> ().enableGravity = false;
			fade.FadeOut (new Action (teleportToDrawPath), 1f, false);
		}
	}

	public void fadeOutAndTeleportToTopView()
	{
		// Make sure no fade is running!
		if (!currentlyOnTour) {
			cameraBase.GetComponent<lanroLia_UserMovement> ().enableGravity = false;
			fade.FadeOut (new Action (teleportToTopView), 1f, false);
		}
	}

	void teleportToDrawPath()
	{
		// AFTER FADE

		// Update position
		cameraBase.position = movePaths[currentMovePathTarget].GetComponent<CameraPath>().GetPoint(movePaths[currentMovePathTarget].GetComponent<CameraPath>().GetPointNumber(1)).localPosition;	// Zielposition berechnen
		Debug.Log("cameraBasePosition: "+cameraBase.position + "movePaths: "+ movePaths[currentMovePathTarget].GetComponent<CameraPath>().GetPoint(movePaths[currentMovePathTarget].GetComponent<CameraPath>().GetPointNumber(1)).localPosition);

		// position players view in the direction where the wished next path will continue
		Quaternion newRotation = new Quaternion ();
		newRotation.eulerAngles = movePaths [currentMovePathTarget].GetComponent<lanroLia_Path> ().firstOrientation;

		// Recenter the headset so the set rotation becomes the user's forward view.
		if (OVRManager.display!=null) {
			OVRManager.display.RecenterPose ();
		}

		onlyShowTheCurrentChapterButtons (currentMovePathTarget);

		cameraBase.localRotation = newRotation;

		fade.FadeIn(false);
	}

	void teleportToTopView()
	{
		// AFTER FADE
		currentPathIndex = -1;

		// Update position
		cameraBase.position = movePaths[0].GetComponent<CameraPath>().GetPoint(0).localPosition;	// Zielposition berechnen

		// position players view in the direction where the wished next path will continue
		Quaternion newRotation = new Quaternion ();
		newRotation.eulerAngles = movePaths [0].GetComponent<lanroLia_Path> ().firstOrientation;
		cameraBase.localRotation = newRotation;

		fade.FadeIn(false);
	}

}
