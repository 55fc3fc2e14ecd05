/*
 * Shows video controls that fade in while the crosshair rests on the object and fade out when it
 * leaves. It also keeps a time slider and the play/pause icons in step with a movie. Start records
 * the current alpha of each Graphic and each Renderer material in one dictionary, and both fade
 * coroutines treat those values as the limit for each object. showPlayOrPauseButton rewrites the
 * icon entries so that later fades respect which icon is hidden. Update copies the movie's
 * duration and time to the slider every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class lanroLia_SlideVideoController : lanroLia_OnCrosshairIncoming
{
	private lanroLia_UITimeSlider timeSlider;

	[SerializeField]
	public lanroLia_MovieManager movie;

	public Transform ControlParent;

	public Image play;

	public Image pause;

	/// <summary>
	/// Number of equal steps that setMoviePosition divides the movie into.
	/// </summary>
	private int numberOfScrollPoints = 17;

	/// <summary>
	/// Alpha that each faded object should have when fully shown. Keys are Graphic components or
	/// Material instances, and the fades act only on keys of exact type Image, Text or Material.
	/// </summary>
	private Dictionary<UnityEngine.Object, float> allMaterialsAndFadeValues = new Dictionary<UnityEngine.Object, float>();

	private void Start()
	{
		timeSlider = GetComponent<lanroLia_UITimeSlider>();
		// Collection must run before the first fade so that the stored values are the alphas set
		// in the scene, not faded ones.
		collectAllMaterialsAndFadeValues();
		FadeOutAlpha();
		if (movie != null)
		{
			showPlayOrPauseButton(movie.isPlaying());
		}
	}

	private void Update()
	{
		if (movie != null)
		{
			// A duration of 0 means the movie has not reported its length yet. Once a non-zero
			// length differs from the slider's, the slider takes it, playback starts and the pause
			// icon shows; the same happens again if the reported duration ever changes.
			if (timeSlider.Duration != movie.GetDuration() && movie.GetDuration() != 0f)
			{
				timeSlider.Duration = movie.GetDuration();
				movie.Play();
				showPlayOrPauseButton(isPlaying: true);
			}
			timeSlider.changeTimeValue(movie.GetTime());
		}
	}

	public void PlayOrPause()
	{
		if (movie.isPlaying())
		{
			movie.Pause();
			showPlayOrPauseButton(isPlaying: false);
		}
		else
		{
			movie.Play();
			showPlayOrPauseButton(isPlaying: true);
		}
	}

	public void ResetMovie()
	{
		movie.BackToStart();
	}

	public void setMoviePosition(int index)
	{
		// Index 0 is the start and index 17 the end. For a 170-second movie each step is 10 s, so
		// index 3 seeks to 30 s.
		float time = movie.GetDuration() / (float)numberOfScrollPoints;
		movie.SetTime((float)index * time);
	}

	public override void OnCrosshairIncoming()
	{
		FadeInAlpha();
	}

	public override void OnCrosshairLeaving()
	{
		FadeOutAlpha();
	}

	public void FadeInAlpha()
	{
		// Both coroutines are stopped first so a fade in and a fade out never run together on the
		// same alphas. Stopping by name works because they are also started by name.
		StopCoroutine("FadeIn");
		StopCoroutine("FadeOut");
		StartCoroutine("FadeIn", 2.5f);
	}

	public void FadeOutAlpha()
	{
		StopCoroutine("FadeIn");
		StopCoroutine("FadeOut");
		StartCoroutine("FadeOut", 2.5f);
	}

	private IEnumerator FadeIn(float time)
	{
		float index = 0f;
		while (index <= 1f)
		{
			// time is a rate, not a duration: at 2.5 the index gains 2.5 per second, so a full
			// fade takes about 0.4 s.
			index += Time.deltaTime * time;
			foreach (KeyValuePair<UnityEngine.Object, float> item in allMaterialsAndFadeValues)
			{
				// An object is updated only while the rising index is at or below its stored
				// alpha, so it stops near that value. An entry stored as 0 is never raised,
				// because index is already above 0 at the first check.
				if (index <= item.Value)
				{
					// The type comparison is exact, so Graphic subclasses other than Image and
					// Text are skipped.
					if (item.Key.GetType() == typeof(Image))
					{
						Graphic graphic = (Graphic)item.Key;
						Color color = graphic.color;
						color.a = index;
						graphic.color = color;
					}
					if (item.Key.GetType() == typeof(Text))
					{
						Text text = (Text)item.Key;
						Color textColor = text.color;
						textColor.a = index;
						text.color = textColor;
					}
					if (item.Key.GetType() == typeof(Material))
					{
						Material material = (Material)item.Key;
						Color materialColor = material.color;
						materialColor.a = index;
						material.color = materialColor;
					}
				}
			}
			yield return null;
		}
	}

	private IEnumerator FadeOut(float time)
	{
		float index = 1f;
		while (index >= 0f)
		{
			index -= Time.deltaTime * time;
			foreach (KeyValuePair<UnityEngine.Object, float> item in allMaterialsAndFadeValues)
			{
				// On the way down an object is left alone until the falling index reaches its
				// stored alpha, and from then on it follows the index to about 0.
				if (index <= item.Value)
				{
					if (item.Key.GetType() == typeof(Image))
					{
						Graphic graphic = (Graphic)item.Key;
						Color color = graphic.color;
						color.a = index;
						graphic.color = color;
					}
					if (item.Key.GetType() == typeof(Text))
					{
						Text text = (Text)item.Key;
						Color textColor = text.color;
						textColor.a = index;
						text.color = textColor;
					}
					if (item.Key.GetType() == typeof(Material))
					{
						Material material = (Material)item.Key;
						Color materialColor = material.color;
						materialColor.a = index;
						material.color = materialColor;
					}
				}
			}
			yield return null;
		}
	}

	private void collectAllMaterialsAndFadeValues()
	{
		Graphic graphic = GetComponent<Graphic>();
		if (graphic != null)
		{
			// The object's own Graphic is added first. GetComponentsInChildren also returns this
			// transform, so the indexer below overwrites that entry instead of adding a duplicate.
			allMaterialsAndFadeValues.Add(graphic, graphic.color.a);
		}
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach (Transform child in children)
		{
			graphic = child.GetComponent<Graphic>();
			if (graphic != null)
			{
				allMaterialsAndFadeValues[graphic] = graphic.color.a;
			}
		}
		Renderer component2 = GetComponent<Renderer>();
		if (component2 != null)
		{
			// Renderer.material gives this renderer its own material instance, so fading changes
			// only this object's copy.
			allMaterialsAndFadeValues.Add(component2.material, component2.material.color.a);
		}
		children = GetComponentsInChildren<Transform>();
		foreach (Transform child in children)
		{
			component2 = child.GetComponent<Renderer>();
			if (component2 != null)
			{
				allMaterialsAndFadeValues[component2.material] = component2.material.color.a;
			}
		}
	}

	public void updateSingleAlphaValueGraphic(Graphic r)
	{
		allMaterialsAndFadeValues[r] = r.color.a;
	}

	public void updateSingleAlphaValueMaterial(Material r)
	{
		allMaterialsAndFadeValues[r] = r.color.a;
	}

	public void updateSingleAlphaValueMaterial(UnityEngine.Object o, float a)
	{
		// Lets other code set the target alpha of any key directly, for example to hold an object
		// hidden at 0.
		allMaterialsAndFadeValues[o] = a;
	}

	public void showPlayOrPauseButton(bool isPlaying)
	{
		if (isPlaying)
		{
			Color color = play.color;
			color.a = 0f;
			play.color = color;
			color = pause.color;
			color.a = 0.7f;
			pause.color = color;
		}
		else
		{
			Color color2 = play.color;
			color2.a = 0.7f;
			play.color = color2;
			color2 = pause.color;
			color2.a = 0f;
			pause.color = color2;
		}
		// Refreshes the stored alphas so that a later fade in brings back only the visible icon at
		// 0.7 and leaves the other at 0.
		updateSingleAlphaValueGraphic(play);
		updateSingleAlphaValueGraphic(pause);
	}
}
