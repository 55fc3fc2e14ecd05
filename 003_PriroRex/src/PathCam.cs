/*
 * Runs a frame-rate benchmark. Pressing T moves cam along an iTween path while it looks at target,
 * and each frame's whole-number fps is tallied into a fixed table. When the camera reaches the
 * path end, OnTestDone turns the table into min, max and average, shows them and raises the
 * camera. Number keys toggle objects found by name in Start, and R reloads scene 0, which also
 * clears the table.
 */
using UnityEngine;
using UnityEngine.UI;

public class PathCam : MonoBehaviour {

	/// <summary>
	/// One histogram bucket: a whole-number fps value and the number of frames that had it.
	/// </summary>
	class FPS_REC {
		public int fps;
		public int count;
	}

	public bool use_target_animation = false;
	public Transform[] path_cam;
	public Transform[] path_target;

	public GameObject cam;
	public GameObject target;

	public float path_cam_percent;
	public float path_target_percent;

	public TextMesh info_fps_current;
	public TextMesh info_fps_average;
	public TextMesh info_fps_min;
	public TextMesh info_fps_max;
	public GameObject fps_calculated_root;

	private FPS_REC[] fps_rec;
	/// <summary>
	/// Path fraction added per second; at 0.04 a full path takes 25 seconds.
	/// </summary>
	private float move_speed = 0.04f;

	private GameObject obj_cran;
	private GameObject room_entrance;
	private GameObject room_arkitecture;
	private GameObject ENV_HDR;
	private GameObject SkyManager;
	private GameObject Sun_cran;
	private GameObject ENV_Cube;

	private bool test_done = true;
	void Start () {
		fps_rec = new FPS_REC[300];

		// GameObject.Find returns only active objects, so any of these that is inactive at Start
		// stays null.
		obj_cran = GameObject.Find("KA-900");
		room_entrance = GameObject.Find("entrance");
		room_arkitecture = GameObject.Find("room_arkitektur");
		ENV_HDR = GameObject.Find("ENV_HDR");
		SkyManager = GameObject.Find("Sky Manager");
		Sun_cran = GameObject.Find("Sun_cran");
		ENV_Cube = GameObject.Find("ENV_Cube");
	}
	
	void Update () {

		if(!test_done){
			// Set cam position on path by animated value
			path_cam_percent += Time.deltaTime * move_speed;
			path_target_percent += Time.deltaTime * move_speed;

			path_cam_percent = Mathf.Clamp(path_cam_percent, 0, 1);
			path_target_percent = Mathf.Clamp(path_target_percent, 0, 1);

			// Only the camera fraction ends the run. Pressing T again afterwards finds it still at
			// 1, so the run ends on the next frame.
			if(path_cam_percent >= 1){
				test_done = true;
				OnTestDone();
				return;
			}

			iTween.PutOnPath(cam, path_cam, path_cam_percent);

			if(use_target_animation){
				iTween.PutOnPath(target, path_target, path_target_percent);
			}

			cam.transform.LookAt(target.transform);


			// Calc Frames
			int fps = Mathf.FloorToInt(1.0f / Time.deltaTime);
			// Adds the frame to the bucket for its fps, or else to the first empty slot; once all
			// 300 slots are taken, an unseen fps is dropped. A 16.6 ms frame gives floor(60.2) =
			// 60.
			bool foundFps = false;
			for(int i=0; i<fps_rec.Length; i++){
				if(fps_rec[i] == null) continue;
				if(fps_rec[i].fps != fps) continue;

				foundFps = true;
				fps_rec[i].count++;
				break;
			}

			if(!foundFps){
				for(int i=0; i<fps_rec.Length; i++){
					if(fps_rec[i] != null) continue;

					fps_rec[i] = new FPS_REC();
					fps_rec[i].fps = fps;
					fps_rec[i].count = 1;
					break;
				}
			}

			// Out info
			info_fps_current.text = "fps current: " + fps.ToString();
		}

		if(Input.GetKeyDown(KeyCode.Alpha0)){
			bool isActive = obj_cran.activeSelf;
			obj_cran.SetActive(!isActive);
		}

		if(Input.GetKeyDown(KeyCode.Alpha8)){
			bool isActive = room_entrance.activeSelf;
			room_entrance.SetActive(!isActive);
		}

		if(Input.GetKeyDown(KeyCode.Alpha7)){
			bool isActive = room_arkitecture.activeSelf;
			room_arkitecture.SetActive(!isActive);
		}

		if(Input.GetKeyDown(KeyCode.Alpha9)){
			// ENV_HDR's state decides the new state for all four objects, so they end up matching.
			bool isActive = ENV_HDR.activeInHierarchy;

			ENV_HDR.SetActive(!isActive);
			SkyManager.SetActive(!isActive);
			Sun_cran.SetActive(!isActive);
			ENV_Cube.SetActive(!isActive);
		}


		if(Input.GetKeyDown(KeyCode.T)){
			test_done = false;
		}

		if(Input.GetKeyDown(KeyCode.R)){
			Application.LoadLevel(0);
		}
		

	}

	void OnTestDone(){
		fps_calculated_root.SetActive(true);

		int fpsMin = 9999;
		int fpsMax =0;
		float fpsAverage = 0;
		int fpsCount = 0;

		for(int i=0; i<fps_rec.Length; i++){
			if(fps_rec[i] == null) continue;
			// Buckets with 30 or fewer frames are skipped, and the average is over distinct fps
			// values, not frames: 60×500, 59×40 and 30×5 give min 59, max 60, average floor(119/2)
			// = 59.
			if(fps_rec[i].count <= 30) continue;

			if(fps_rec[i].fps < fpsMin) fpsMin = fps_rec[i].fps;
			if(fps_rec[i].fps > fpsMax) fpsMax = fps_rec[i].fps;

			fpsAverage += fps_rec[i].fps;
			fpsCount++;
		}



		info_fps_average.text = "fps average: " + Mathf.FloorToInt(fpsAverage / fpsCount);
		info_fps_min.text = "fps min: " + fpsMin.ToString();
		info_fps_max.text = "fps max: " + fpsMax.ToString();

		info_fps_current.gameObject.SetActive(false);

		Vector3 pos = cam.transform.position;
		pos.y = 4000;
		cam.transform.position = pos;
	}

	void OnDrawGizmos () {
		iTween.DrawPath(path_cam);
	}
}
