// Plain stand-ins for the battle's sound: the music volume and the effects played, kept by name.
using UnityEngine;

public class SoundManager
{
	public static readonly SoundManager instance = new SoundManager();
	public static float MusicVolume = 1f;

	public string GetCaptureControlPointEffect()
	{
		return "capture_control_point";
	}
}

public static class AudioManager
{
	public static string lastPlayed;

	public static void PlaySound(string clip, Vector3 position)
	{
		lastPlayed = clip;
	}
}
