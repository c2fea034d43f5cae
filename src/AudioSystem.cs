using System.Linq;
using UnityEngine;

/// <summary>
/// The game-wide channels: music, sounds, the ambient loop (internoise) and its random effects, played on
/// an object kept across level loads; and the four channel volumes (0 to 1) that every AudioItem follows,
/// set from the profile's options. Music is read from "music/", everything else from "sounds/".
/// </summary>
public static class AudioSystem
{
	#region Variables

	public static float MusicVolume = 0.5f;
	public static float SoundVolume = 0.5f;
	public static float VoiceVolume = 0.5f;
	public static float InternoiseVolume = 0.5f;

	/// <summary>
	/// The random effects sound one after another, each this many seconds (from, to) after the last.
	/// </summary>
	const float FX_PAUSE_MIN = 5f;
	const float FX_PAUSE_MAX = 15f;

	static AudioHost s_host;
	static AudioItem s_music;
	static AudioItem s_internoise;
	static AudioClip[] s_fxClips;
	static string s_fxFolder;
	static Timer s_fxTimer;

	#endregion

	#region Public methods

	/// <summary>
	/// Plays the looping track in place of the current one.
	/// </summary>
	public static void PlayMusic(string name)
	{
		if (s_music != null)
			s_music.WillDestroy();
		s_music = AudioItem.Create("music/" + name, host.gameObject, () => MusicVolume);
		s_music.loop = true;
		s_music.Play();
	}

	/// <summary>
	/// Pauses the music.
	/// </summary>
	public static void StopMusic()
	{
		if (s_music != null)
			s_music.Stop();
	}

	/// <summary>
	/// Resumes the music where StopMusic left it.
	/// </summary>
	public static void ContinueMusic()
	{
		if (s_music != null)
			s_music.Continue();
	}

	public static void PlaySound(string name, bool loop = false)
	{
		host.PlaySound(name, loop);
	}

	/// <summary>
	/// Loops the ambient sound in place of the previous one, whose random effects end with it; the same
	/// one goes on undisturbed.
	/// </summary>
	public static void PlayInternoise(string name)
	{
		AudioItem item = host.PlayInternoise(name);
		if (item != s_internoise)
			StopFx();
		s_internoise = item;
	}

	/// <summary>
	/// Plays a random clip of the folder now and then at the ambient volume, in place of the previous
	/// folder's effects.
	/// </summary>
	public static void PlayRandomFxSound(string folder)
	{
		if (s_fxFolder == folder && s_fxTimer != null)
			return;
		StopFx();
		s_fxFolder = folder;
		s_fxClips = Resources.LoadAll("sounds/" + folder, typeof(AudioClip)).Cast<AudioClip>().ToArray();
		if (s_fxClips.Length > 0)
			ScheduleFx();
	}

	#endregion

	static AudioHost host
	{
		get
		{
			if (s_host == null)
			{
				GameObject go = new GameObject("AudioSystem");
				Object.DontDestroyOnLoad(go);
				s_host = go.AddComponent<AudioHost>();
			}
			return s_host;
		}
	}

	static void ScheduleFx()
	{
		s_fxTimer = host.AddTimer(Randomizer.Float(FX_PAUSE_MIN, FX_PAUSE_MAX), timer =>
		{
			AudioItem item = AudioItem.Create("sounds/" + s_fxFolder + "/" + Randomizer.Select(s_fxClips).name, host.gameObject, () => InternoiseVolume);
			item.onFinish = i => i.WillDestroy();
			item.Play();
			ScheduleFx();
		});
	}

	static void StopFx()
	{
		if (s_fxTimer != null)
			Object.Destroy(s_fxTimer);
		s_fxTimer = null;
		s_fxFolder = null;
	}
}
