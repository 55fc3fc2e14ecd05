/*
 * Keeps one persistent copy of this object across scene loads and stores the process's
 * command-line arguments for static lookup.
 */
using UnityEngine;

public class lanroLia_StartParameters : MonoBehaviour
{
    public static string syncMediaTour = string.Empty;
	public static string[] args;
	private static bool created = false;
	// Use this for initialization
	void Start () {
		if( !created ){
			DontDestroyOnLoad(this.gameObject);
			created = true;
		}else{
			// Destroy takes effect at the end of the frame, so the rest of Start still runs for
			// the duplicate.
			Destroy(this.gameObject);
		}

		args = System.Environment.GetCommandLineArgs( );

		if( args != null){
			foreach( string s in args){
				Debug.Log( "Argument: " + s);
			}
		}
	}

	public static string locationID(){
		string result = string.Empty;

		// Example: the arguments "Tour.exe -StartLocation 12" give "12". Before Start has run,
		// args is null and the result is empty.
		if( args != null && args.Length >= 3){
			if( args[1].Contains("StartLocation")){
				result = args[2];
			}
		}
		return result;
	}

	// Update is called once per frame
	void Update () {
	}
}
