// Stand-in for the SoundManager plug-in: there is no sound device here, so it prints what it
// plays and keeps the volumes it is given.
using UnityEngine;

public class SoundManager : MonoBehaviour {
	public float maxSFXVolume = 1f;
	public float volumeSFX = 1f;

	public static float sfxVolume = 1f;
	public static float musicVolume = 1f;

	public static AudioClip LoadFromGroup(string group) {
		return new AudioClip { name = group };
	}

	public static void PlaySFX(AudioClip clip) {
		Debug.Log("SFX " + clip.name);
	}

	public static void SetVolumeSFX(float volume) {
		sfxVolume = volume;
	}

	public static void SetVolumeMusic(float volume) {
		musicVolume = volume;
	}
}
