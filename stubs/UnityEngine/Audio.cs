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
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play()
		{
			if (clip == null)
				return;
			if (!isPlaying && time >= clip.length)
				time = 0;
			isPlaying = true;
			EngineHost.Track(this);
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		internal void Advance(float dt)
		{
			if (!isPlaying)
				return;
			if (!this || clip == null)
			{
				isPlaying = false;
				return;
			}
			time += dt * pitch;
			if (time >= clip.length)
			{
				if (loop && clip.length > 0)
					time %= clip.length;
				else
				{
					time = 0;
					isPlaying = false;
				}
			}
		}
	}
}
