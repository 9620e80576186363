/*
 * Extension coroutines for AudioSource that start playback and move its volume linearly over
 * duration seconds, then call onComplete if it is given. They do nothing until run with
 * StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public static class ExtensionAudioSource
{
	public static IEnumerator fadeOut(this AudioSource audioSource, AudioClip audioClip, float duration, System.Action onComplete)
	{
		audioSource.clip = audioClip;
		audioSource.Play();
		
		float startingVolume = audioSource.volume;
		
		while (audioSource.volume > 0) 
		{
			// Each step is a fixed fraction of the starting volume: from 1 over 2 seconds, the
			// volume drops by 0.5 per second.
			audioSource.volume -= Time.deltaTime * startingVolume / duration;
			yield return null;
		}
	
		if (onComplete != null) 
		{
			onComplete();
		}
	}

	public static IEnumerator fadeOut(this AudioSource audioSource, float duration, System.Action onComplete)
	{
		audioSource.Play();
		
		float startingVolume = audioSource.volume;
		
		while (audioSource.volume > 0) 
		{
			audioSource.volume -= Time.deltaTime * startingVolume / duration;
			
			yield return null;
		}
		
		audioSource.volume = 0;
		
		if (onComplete != null) 
		{
			onComplete();
		}
	}

	/// <summary>
	/// Ramps from the current volume up to startingVolume, which serves as the target, and ends
	/// exactly on it. A source already at or above the target is set straight to it.
	/// </summary>
	public static IEnumerator fadeIn(this AudioSource audioSource, AudioClip audioClip, float duration, float startingVolume, System.Action onComplete)
	{
		audioSource.clip = audioClip;
		audioSource.Play();
	
		while (audioSource.volume < startingVolume) 
		{
			audioSource.volume += Time.deltaTime * startingVolume / duration;
			yield return null;
		}
	
		audioSource.volume = startingVolume;
		
		if (onComplete != null) 
		{
			onComplete();
		}
	}

	public static IEnumerator fadeIn(this AudioSource audioSource, float duration, float startingVolume, System.Action onComplete)
	{
		audioSource.Play();
		
		while (audioSource.volume < startingVolume) 
		{
			audioSource.volume += Time.deltaTime * startingVolume / duration;
			yield return null;
		}
		
		audioSource.volume = startingVolume;
		
		if (onComplete != null) 
		{
			onComplete();
		}
	}
}
