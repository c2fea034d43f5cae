using System;
using UnityEngine;

/// <summary>
/// One sound: an audio source on the host object playing a clip from the resources, at the item's own
/// volume times the channel volume its function gives. A missing clip plays nothing and counts as
/// finished at once.
/// </summary>
public class AudioItem : MonoBehaviourEx
{
	#region Variables

	AudioSource m_source;
	Func<float> m_channelVolume;
	float m_volume = 1;
	bool m_playing;

	/// <summary>
	/// Called in the update after the sound has played to its end (never for a looping clip).
	/// </summary>
	public Action<AudioItem> onFinish;

	#endregion

	#region Public methods

	/// <summary>
	/// Makes a stopped item on the host for the clip at the resources path.
	/// </summary>
	public static AudioItem Create(string path, GameObject host, Func<float> volume)
	{
		AudioItem item = host.AddComponent<AudioItem>();
		item.m_source = host.AddComponent<AudioSource>();
		item.m_source.clip = (AudioClip)Resources.Load(path, typeof(AudioClip));
		item.m_channelVolume = volume;
		item.UpdateVolume();
		return item;
	}

	/// <summary>
	/// The item's own volume, 0 to 1; the channel volume is applied on top of it.
	/// </summary>
	public float volume
	{
		get { return m_volume; }
		set
		{
			m_volume = value;
			UpdateVolume();
		}
	}

	public bool loop
	{
		get { return m_source.loop; }
		set { m_source.loop = value; }
	}

	/// <summary>
	/// Plays from the start.
	/// </summary>
	public void Play()
	{
		m_source.Stop();
		Continue();
	}

	/// <summary>
	/// Pauses where it is; Continue goes on from there.
	/// </summary>
	public void Stop()
	{
		m_playing = false;
		m_source.Pause();
	}

	/// <summary>
	/// Goes on from where it was stopped, or from the start once it had ended; a playing item goes on as it is.
	/// </summary>
	public void Continue()
	{
		m_playing = true;
		UpdateVolume();
		m_source.Play();
	}

	public override void DoUpdate(float timeDelta)
	{
		UpdateVolume();
		if (m_playing && !m_source.isPlaying)
		{
			m_playing = false;
			if (onFinish != null)
				onFinish(this);
		}
	}

	/// <summary>
	/// Stops the sound and removes the item and its source.
	/// </summary>
	public override void WillDestroy()
	{
		base.WillDestroy();
		Stop();
		Destroy(m_source);
		Destroy(this);
	}

	#endregion

	void UpdateVolume()
	{
		m_source.volume = m_volume * m_channelVolume();
	}
}
