/*
 * Shows the seekbar when the crosshair enters and fades up the alpha of every child renderer's
 * material.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class lanroLia_VidCrtlFadeInSeekbar : lanroLia_OnCrosshairIncoming {

				public Transform seekbar;

				public override void OnCrosshairIncoming () {
								seekbar.gameObject.SetActive(true);
								StartCoroutine (FadeIn(2.0f));
				
				}

				IEnumerator FadeIn(float time) {
								float i = 0;
								Renderer[] renderers =this.GetComponentsInChildren<Renderer>() as Renderer[];
								// At speed 2 and 60 fps, alpha rises about 0.033 per frame and
								// stops just past 0.5 after roughly 15 frames. Each call starts
								// another coroutine from 0.
								while (i <= 0.5f) {
												i += Time.deltaTime*time;
												foreach (Renderer r in renderers) {
																Material mat = r.material;
																Color color = mat.color;
																color.a = i;
																mat.color = color;
												}
			


												yield return null;
								}
				}

				public override void OnCrosshairLeaving () {
				
				}
}
