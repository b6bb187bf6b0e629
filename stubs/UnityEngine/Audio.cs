// Stand-in for the Unity engine's audio and WWW: clips hold their samples, sources keep a play
// position that advances with the frames, and WWW reads local files, decoding WAV through NAudio.
using System;
using System.Collections.Generic;
using System.IO;
using NAudio.Wave;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		readonly float[] data;
		public int frequency, channels;

		public AudioClip(float[] interleaved, int channels, int frequency)
		{
			data = interleaved;
			this.channels = channels;
			this.frequency = frequency;
		}
		/// <summary>Frames: one sample per channel.</summary>
		public int samples { get { return data.Length / channels; } }
		public float length { get { return (float)samples / frequency; } }
		public bool isReadyToPlay { get { return true; } }

		/// <summary>Interleaved samples from the given frame on, wrapping at the end.</summary>
		public bool GetData(float[] buffer, int offsetSamples)
		{
			for (int i = 0; i < buffer.Length; i++)
				buffer[i] = data.Length == 0 ? 0 : data[(offsetSamples * channels + i) % data.Length];
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		float position;
		bool playing;

		public bool isPlaying { get { return playing; } }
		public float time
		{
			get { return position; }
			set { if (clip != null) position = Mathf.Clamp(value, 0, clip.length); }
		}
		public void Play() { playing = clip != null; }
		public void Pause() { playing = false; }

		/// <summary>Stops at the end of the clip and goes back to its start.</summary>
		internal void Advance(float dt)
		{
			if (!playing) return;
			position += dt;
			if (position >= clip.length)
			{
				playing = false;
				position = 0;
			}
		}
	}

	/// <summary>Local files only: a path or a file:// address, read at once.</summary>
	public class WWW
	{
		readonly byte[] data;

		public WWW(string url)
		{
			data = File.ReadAllBytes(url.StartsWith("file://") ? new Uri(url).LocalPath : url);
		}
		public float progress { get { return 1; } }
		public byte[] bytes { get { return data; } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

		public AudioClip GetAudioClip(bool threeD, bool stream)
		{
			using (WaveFileReader reader = new WaveFileReader(new MemoryStream(data)))
			{
				ISampleProvider provider = reader.ToSampleProvider();
				List<float> samples = new List<float>();
				float[] buffer = new float[4096];
				int n;
				while ((n = provider.Read(buffer, 0, buffer.Length)) > 0)
					for (int i = 0; i < n; i++) samples.Add(buffer[i]);
				return new AudioClip(samples.ToArray(), reader.WaveFormat.Channels, reader.WaveFormat.SampleRate);
			}
		}
	}
}
