/*
 * Checks once whether the XR device model name contains Oculus Go and caches the answer, with -1
 * meaning not yet checked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.XR;



public class lanroLia_OVRHelper
{
	private static int isOculusGo = -1;
	public static bool IsOculusGo
	{
		get
		{
			if (isOculusGo == -1)
			{
				if (XRDevice.model.Contains("Oculus Go"))
					isOculusGo = 1;
				else
					isOculusGo = 0;
				
			}
			
			return isOculusGo == 1;
		}
	}
}
