/*
 * Holds a static reference to itself and finds the audio sources of the __MenuMusic and __BGMusic
 * objects in Awake, so other code can start and stop menu or game music and play effects by clip
 * name; each play path checks the game's sound settings first.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class SoundManager : MonoBehaviour
{
	static public SoundManager instSM; // the one on __Managers, used everywhere

	public AudioClip[] soundFX; // played by name: clip.name is the string callers pass

	private AudioSource menuMusic;
	private AudioSource bgMusic;

	public void Awake()
	{
		instSM = this;
		menuMusic = GameObject.Find("__MenuMusic").audio;
		bgMusic = GameObject.Find("__BGMusic").audio;
	}

	public void PlayMenuSoundFX(string snd)
	{
		PlaySoundFX(snd);
	}

	public void PlaySoundFX(string snd)
	{
		if (!Game.inst.pbsCanSFX)
			return;
		foreach (AudioClip clip in soundFX)
		{
			// Every clip with a matching name plays, so duplicate names sound together, and an
			// unknown name plays nothing.
			if (clip.name == snd)
				audio.PlayOneShot(clip);
		}
	}

	public IEnumerator PlaySoundFXWithDelay(string snd)
	{
		yield return new WaitForSeconds(1);
		PlaySoundFX(snd);
	}

	public void PlayMenuAudio()
	{
		if (Game.inst.pbsCanBGMusic)
			menuMusic.Play();
	}

	public void StopMenuAudio()
	{
		menuMusic.Stop();
	}

	public void PlayGameAudio()
	{
		if (Game.inst.pbsCanBGMusic)
			bgMusic.Play();
	}

	public void StopGameAudio()
	{
		bgMusic.Stop();
	}
}
