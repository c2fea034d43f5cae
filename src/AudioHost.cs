using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The sounds, voices and ambient loop of one object (a screen, or AudioSystem's own); they live on it
/// and stop when it is destroyed. Names are paths under "sounds/" in the resources.
/// </summary>
public class AudioHost : MonoBehaviourEx
{
	#region Variables

	Dictionary<string, AudioItem> m_sounds = new Dictionary<string, AudioItem>();
	Dictionary<string, AudioItem> m_voices = new Dictionary<string, AudioItem>();
	AudioItem m_internoise;
	string m_internoiseName;

	#endregion

	#region Public methods

	/// <summary>
	/// The host's one item for the sound, made stopped on first use.
	/// </summary>
	public AudioItem GetSoundItem(string name)
	{
		return GetItem(m_sounds, name, () => AudioSystem.SoundVolume);
	}

	/// <summary>
	/// The host's one item for the voice, made stopped on first use.
	/// </summary>
	public AudioItem GetVoiceItem(string name)
	{
		return GetItem(m_voices, name, () => AudioSystem.VoiceVolume);
	}

	AudioItem GetItem(Dictionary<string, AudioItem> items, string name, System.Func<float> volume)
	{
		AudioItem item;
		if (!items.TryGetValue(name, out item) || item == null)
		{
			item = AudioItem.Create("sounds/" + name, gameObject, volume);
			items[name] = item;
		}
		return item;
	}

	/// <summary>
	/// Plays the sound from the start; playing it again restarts it.
	/// </summary>
	public AudioItem PlaySound(string name, bool loop = false)
	{
		AudioItem item = GetSoundItem(name);
		item.loop = loop;
		item.Play();
		return item;
	}

	/// <summary>
	/// Plays the sound once more, over any earlier shots of it still playing.
	/// </summary>
	public void PlaySoundMultiShot(string name)
	{
		AudioItem item = AudioItem.Create("sounds/" + name, gameObject, () => AudioSystem.SoundVolume);
		item.onFinish = i => i.WillDestroy();
		item.Play();
	}

	public void StopSound(string name)
	{
		AudioItem item;
		if (m_sounds.TryGetValue(name, out item) && item != null)
			item.Stop();
	}

	/// <summary>
	/// Goes on with the sound from where it was stopped; one never played starts.
	/// </summary>
	public void ContinueSound(string name)
	{
		GetSoundItem(name).Continue();
	}

	public void PlayVoice(string name)
	{
		GetVoiceItem(name).Play();
	}

	/// <summary>
	/// Loops the ambient sound in place of the previous one; the same one goes on undisturbed.
	/// </summary>
	public AudioItem PlayInternoise(string name)
	{
		if (m_internoise != null && m_internoiseName == name)
			return m_internoise;
		if (m_internoise != null)
			m_internoise.WillDestroy();
		m_internoise = AudioItem.Create("sounds/" + name, gameObject, () => AudioSystem.InternoiseVolume);
		m_internoiseName = name;
		m_internoise.loop = true;
		m_internoise.Play();
		return m_internoise;
	}

	#endregion
}
