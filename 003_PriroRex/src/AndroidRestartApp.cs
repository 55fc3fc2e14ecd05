/*
 * Restarts the running Android app. Constructing an AndroidRestartApp schedules an alarm that
 * relaunches UnityPlayerActivity about 100 ms later, then ends the process. Two static helpers
 * load Java classes by name and cast Java objects through the bridge.
 */
using UnityEngine;

public class AndroidRestartApp
{
	public AndroidRestartApp()
	{
		AndroidJavaClass jcUPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = jcUPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaObject context = Cast(activity, "android.content.Context");
		AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
		AndroidJavaObject intentObj = new AndroidJavaObject("android.content.Intent", activity, ClassForName("com.unity3d.player.UnityPlayerActivity"));
		int intentId = 123456;
		AndroidJavaClass pendingIntentClass = new AndroidJavaClass("android.app.PendingIntent");
		// The pending intent wraps the launch intent for UnityPlayerActivity so the alarm can fire
		// it after this process is gone.
		AndroidJavaObject pendingIntentObject = pendingIntentClass.CallStatic<AndroidJavaObject>("getActivity", context, intentId, intentObj , 0x10000000);
		AndroidJavaObject alarmManager = new AndroidJavaClass("android.app.AlarmManager");
		alarmManager = activity.Call<AndroidJavaObject>("getSystemService", "alarm");
		AndroidJavaClass system = new AndroidJavaClass("java.lang.System");
		long millis = system.CallStatic<long>("currentTimeMillis");
		millis+= 100;
		// The alarm must be registered before exit, because nothing in this process runs
		// afterwards.
		alarmManager.Call("set",1, millis, pendingIntentObject);
		intentObj.Call<AndroidJavaObject>("addFlags", 0x10000000);//FLAG_ACTIVITY_NEW_TASK
		AndroidJavaClass jcSystem = new AndroidJavaClass ("java.lang.Runtime");
		AndroidJavaObject runtimeObj = jcSystem.CallStatic<AndroidJavaObject>("getRuntime");
		// Terminates the process with status 0, so once this succeeds the constructor never
		// returns normally.
		runtimeObj.Call("exit",0);
	}
	
	public static AndroidJavaObject ClassForName(string className) {
		using (AndroidJavaClass jcClass = new AndroidJavaClass("java.lang.Class"))
			return jcClass.CallStatic<AndroidJavaObject>("forName", className);
	} 
	
	public static AndroidJavaObject Cast(AndroidJavaObject source, string destClass) {
		using (var jcDestClass = ClassForName(destClass))
			return jcDestClass.Call<AndroidJavaObject>("cast", source); 
	}
}
