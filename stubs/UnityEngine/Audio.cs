// Stand-in for the engine, which is not to be had: audio plays nothing. A source keeps what it is given and
// lets its clip's time pass while it plays, stopping at the clip's end unless it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		readonly Playback m_playback = new Playback();

		public float time { get { return m_playback.time; } set { m_playback.time = value; } }
		public bool isPlaying { get { return m_playback.playing; } }

		public void Play()
		{
			if (clip == null)
				return;
			m_playback.Play(clip.length);
			EngineHost.Track(this);
		}

		public void Pause()
		{
			m_playback.playing = false;
		}

		public void Stop()
		{
			m_playback.Stop();
		}

		internal void Advance(float dt)
		{
			if (!this || clip == null)
				m_playback.playing = false;
			else
				m_playback.Advance(dt, clip.length, loop, true);
		}
	}

	/// <summary>
	/// Time passing through something that plays for a length: at the end it starts again when it
	/// loops, else it stops there (or back at the start, for a sound).
	/// </summary>
	internal sealed class Playback
	{
		internal float time;
		internal bool playing;

		internal void Play(float length)
		{
			if (!playing && time >= length)
				time = 0;
			playing = true;
		}

		internal void Stop()
		{
			playing = false;
			time = 0;
		}

		internal void Advance(float dt, float length, bool loop, bool rewind)
		{
			if (!playing)
				return;
			time += dt;
			if (time >= length)
			{
				if (loop && length > 0)
					time %= length;
				else
				{
					time = rewind ? 0 : length;
					playing = false;
				}
			}
		}
	}
}
