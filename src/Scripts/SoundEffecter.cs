/*
 * Plays sounds from Resources under Sounds/ at a game object's position unless one process-wide
 * flag, on at start, turns all sound off; each call loads the clip anew.
 */
using UnityEngine;

public class SoundEffecter
{
	public const string SOUND_PATH = "Sounds/{0}";

	static bool soundPlayStatus = true;

	// Plays the named sound while the sound status is on.
	public static void Play(GameObject gameObject, string name)
	{
		if (soundPlayStatus)
		{
			AudioClip clip = Resources.Load(string.Format(SOUND_PATH, name)) as AudioClip;
			AudioSource.PlayClipAtPoint(clip, gameObject.transform.position);
		}
	}

	public static bool GetSoundPlayStatus()
	{
		return soundPlayStatus;
	}

	public static void SetSoundPlayStatus(bool status)
	{
		soundPlayStatus = status;
	}
}
