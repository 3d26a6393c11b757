/*
 * Fades a looping AudioSource: Awake keeps the authored volume as the fade-in target and mutes the
 * source, Play starts it and fades up, Stop fades down and stops playback at zero.
 */
using UnityEngine;

[RequireComponent (typeof(AudioSource))]
public class FadingSound : MonoBehaviour {
	
	public enum FadeState{
		None,
		FadingOut,
		FadingIn,
	}

	private AudioSource audioSource;
	private float audioVolume;
	private FadeState fadeState;
	private float fadeDuration;
	
	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		fadeState = FadeState.None;
		audioVolume = audioSource.volume;
		audioSource.loop = true;
		audioSource.volume = 0;
		// Used as a rate in volume per second, not a time: fading from 0 to 1 takes 0.4 seconds.
		fadeDuration = 2.5f;
	}
	
	void Update () {
		// Fades pause while the source component is disabled.
		if (audioSource.enabled)
		{
			if (fadeState == FadeState.FadingIn)
			{
				if (audioSource.volume < audioVolume)
				{
					float newValue = audioSource.volume + fadeDuration * Time.deltaTime;
					if (newValue >= audioVolume)
					{
						newValue = audioVolume;
						fadeState = FadeState.None;
					}
					audioSource.volume = newValue;
				}
			}
			else if (fadeState == FadeState.FadingOut)
			{
				if (audioSource.volume > 0)
				{
					float newValue = audioSource.volume - fadeDuration * Time.deltaTime;
					if (newValue <= 0)
					{
						newValue = 0;
						fadeState = FadeState.None;
						audioSource.Stop();
					}
					audioSource.volume = newValue;
				}
			}
		}
	}
	
	public void Play()
	{
		// Calling Play again mid fade-in is ignored; during a fade-out it reverses from the
		// current volume.
		if (fadeState != FadeState.FadingIn)
		{
			if (!audioSource.isPlaying)
			{
				audioSource.Play();
			}
			fadeState = FadeState.FadingIn;
		}
	}
	
	public void Stop()
	{
		fadeState = FadeState.FadingOut;
	}
}
