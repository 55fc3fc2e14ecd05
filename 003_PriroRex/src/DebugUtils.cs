/*
 * Debug-only assertion helpers: unless DEBUG is defined, their calls and argument evaluation are
 * removed.
 */
using UnityEngine;
using System.Diagnostics;

public class DebugUtils {

	[Conditional("DEBUG")]
	public static void  Assert(bool condition){
	    if (! condition ) {
		}
	}

	[Conditional("DEBUG")]
	public static void  AssertMsg(bool condition, string msg){
	    if (! condition ) {
		    throw new System.Exception(msg);
		}
	}
}
