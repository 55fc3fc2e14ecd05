/*
 * Posts a native Android status-bar notification from Unity through the Java bridge. A caller sets
 * Title and Description, then calls Show. Show gets the current Unity activity, fills an Android
 * notification builder, and passes the built notification to the system notification service under
 * a fresh id. After a successful Show the text properties are frozen, while a failed Show leaves
 * them editable.
 */
using UnityEngine;
using System;

public class AndroidNativeNotification {

	public  const string Context_NOTIFICATION_SERVICE = "notification";
    /// <summary>
    /// Shared by all instances and pre-incremented in Show, so the first notification gets id 1,
    /// the next 2, and so on. Distinct ids keep a later post from replacing an earlier one.
    /// </summary>
    private static int notificationId = 0;
    private string title            = null;
    private string description  	= null;
    /// <summary>
    /// Set only after notify succeeds, and the property setters check it to refuse edits.
    /// </summary>
    private bool wasShown           = false;


	public 	AndroidNativeNotification(){
	}


   
    public string Title {
        get {
            return title;
        }
        set {
            if(wasShown) {
                Debug.LogError("AndroidNativeNotification :: Can't change Notification Properties after showing it!");
            } else {
                title = value;
            }
        }
    }
    public string Description {
        get {
            return description;
        }
        set {
            if(wasShown) {
                Debug.LogError("AndroidNativeNotification :: Can't change Notification Properties after showing it!");
            } else {
                description = value;
            }
        }
    }


	/// <summary>
	/// Show does not check wasShown, so calling it again on the same instance posts another
	/// notification under a new id.
	/// </summary>
	public void Show () {

        Debug.Log ("AndroidNativeNotification :: Building Notification");

		try {
			AndroidJavaClass jcUPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = jcUPlayer.GetStatic<AndroidJavaObject>("currentActivity");


			AndroidJavaClass notificationBuilderClass = new AndroidJavaClass("android.app.Notification$Builder");
			AndroidJavaObject notificationBuilder = new AndroidJavaObject("android.support.v4.app.NotificationCompat$Builder", new object[1]{activity});

			// A small icon is required for the notification to be posted; use the application's icon.
			int smallIcon = activity.Call<AndroidJavaObject>("getApplicationInfo").Get<int>("icon");
			// Each builder method returns the builder, so every result is reassigned to keep the
			// chain going.
			notificationBuilder = notificationBuilder.Call<AndroidJavaObject>("setSmallIcon", new object[1]{smallIcon});


            // Check if Title is not null and set our title
			if(Title != null && Title.Length > 0) {
				notificationBuilder	= notificationBuilder.Call<AndroidJavaObject>("setContentTitle", new object[1]{Title});
			}

            // Check if Description is not null and set our description
			if(Description != null && Description.Length > 0) {
				notificationBuilder	= notificationBuilder.Call<AndroidJavaObject>("setContentText", new object[1]{Description});
			}

            // Build our Notification 
			AndroidJavaObject notification = notificationBuilder.Call<AndroidJavaObject>("build");


            // Notification Manager ;
			AndroidJavaClass notificationManagerClass = new AndroidJavaClass("android.app.NotificationManager");
			AndroidJavaObject notificationManager = activity.Call<AndroidJavaObject>("getSystemService", new object[1] {Context_NOTIFICATION_SERVICE});
			
			int currentNotificationId = ++notificationId;
			
            // Show our Notificaiton using Notification Manager ;
            Debug.Log ("AndroidNativeNotification :: Notification Id is: " + currentNotificationId);
            Debug.Log ("AndroidNativeNotification :: Calling Notification Manager to Show our Notificaiton " + currentNotificationId);
			// Posting happens only here, so wasShown is set afterwards and stays false if any
			// earlier bridge call throws.
			notificationManager.Call("notify", new object[2]{currentNotificationId, notification});

            wasShown = true;
		} catch(Exception ex) {
            // Any bridge failure is logged here rather than rethrown, so the caller never sees an
            // exception from Show.
            Debug.LogError ("AndroidNativeNotification :: ERROR IN METHOD SHOW");
			Debug.LogException(ex);
		}
	}




}
