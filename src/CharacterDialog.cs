using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A spoken dialog in a scene: frames played in turn, each showing its speaker's video and playing
/// its voice for displayTime seconds; then onFinish. It lives on the scene's object and removes
/// itself at the end.
/// </summary>
public class CharacterDialog : MonoBehaviourEx
{
	public class Frame
	{
		public string tag;
		public float displayTime;
		public AudioItem voice;
		public Sprite video;
	}

	public Action onFinish;

	List<Frame> m_frames = new List<Frame>();
	int m_current = -1;
	float m_timeLeft;

	/// <summary>
	/// The data holds (video sprite, tag) pairs, e.g. { video1, "16_keeper_first_met1", video2,
	/// "16_keeper_first_met2" }. The videos stay hidden until their frame.
	/// </summary>
	public static CharacterDialog Create(Scene scene, object[] data)
	{
		CharacterDialog dialog = scene.gameObject.AddComponent<CharacterDialog>();
		for (int i = 0; i + 1 < data.Length; i += 2)
		{
			Frame frame = new Frame();
			frame.video = (Sprite)data[i];
			frame.tag = (string)data[i + 1];
			frame.video.Hide();
			dialog.m_frames.Add(frame);
		}
		return dialog;
	}

	public List<Frame> frames
	{
		get { return m_frames; }
	}

	public void Play()
	{
		ShowFrame(0);
	}

	public override void DoUpdate(float timeDelta)
	{
		if (m_current < 0)
		{
			return;
		}

		m_timeLeft -= timeDelta;
		if (m_timeLeft <= 0)
		{
			ShowFrame(m_current + 1);
		}
	}

	void ShowFrame(int index)
	{
		if (m_current >= 0)
		{
			m_frames[m_current].video.StopVideo();
			m_frames[m_current].video.Hide();
		}

		if (index >= m_frames.Count)
		{
			m_current = -1;
			if (onFinish != null)
			{
				onFinish();
			}
			Destroy(this);
			return;
		}

		m_current = index;
		Frame frame = m_frames[index];
		m_timeLeft = frame.displayTime;
		frame.video.Show();
		frame.video.PlayVideo();
		frame.voice.Play();
	}
}
