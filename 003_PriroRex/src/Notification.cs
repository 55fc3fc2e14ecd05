/*
 * Holds notification option enums, whose Default values are bit flags with All as -1.
 */
using UnityEngine;


public class Notification 
{
	public enum Icon {
		App
	};

	public enum Default {
		All		= -1,
		Lights	= 4,
		Sound	= 1,
		Vibrate	= 2,
	};
	
	public 	Notification () {
	}
}
