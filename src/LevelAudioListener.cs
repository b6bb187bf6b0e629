using UnityEngine;
using System.Collections.Generic;

public class LevelAudioListener : MonoBehaviour
{
	int elapsed;
	public AudioLevel level = null;
	bool doneProcessing = false;
	public float minPeakAmp = 15f;
	float timeElapsed = 0f;
	public float minBeatDeltaTime = 0.1f;
	public int[] bandLimits = new int[] { 0, 100 };
	public int bandBufferFrames = 10;
	EnergyBeatDetector snareBeatDetector;
	EnergyBeatDetector kickBeatDetector;
	EnergyBeatDetector cymbalBeatDetector;
	EnergyBeatDetector rideBeatDetector;
	public List<string> mediaExtensions = new List<string> { ".wav" };
	SubjectBehaviour subject;
	public GUISkin skin;
	float vScrollValue;

	/// <summary>
	/// Compares successive rolling means of window energy; a jump marks a beat.
	/// </summary>
	public class EnergyBeatDetector
	{
		protected double[] frameBuffer;
		protected LevelAudioListener channel;
		float currentAvg;
		float lastPeakTime;
		public float[] beatDistances;
		public int[] beatDistHits;
		public EnergyBeatDetector(LevelAudioListener l, int timeBufferSize)
		{
			channel = l;
			frameBuffer = new double[timeBufferSize];
			beatDistances = new float[10];
			beatDistHits = new int[10];
		}
		/// <summary>
		/// Shifts the window's mean absolute value into a buffer of timeBufferSize frames. A beat
		/// is a rise of the buffer mean over the previous call's mean by more than minPeakAmp, at
		/// least minDeltaTime after the last beat. With 10 frames, a mean of 2, and a new frame of
		/// 200 replacing about 2, the mean rises about 19.8, past the default 15.
		/// </summary>
		public bool findBeat(double[] band, float time, float minDeltaTime, float minPeakAmp, bool getTempo)
		{
			bool beat = false;
			float currentVol = avgData(band);
			//update data buffer
			for (int i = 0; i < frameBuffer.Length - 1; i++)
			{
				frameBuffer[i] = frameBuffer[i + 1];
			}
			//add last data point and average out again lol
			frameBuffer[frameBuffer.Length - 1] = currentVol;
			float avg = avgData(frameBuffer);
			if (avg - currentAvg > minPeakAmp && time - lastPeakTime > minDeltaTime)
			{
				// Tallies the interval since the last beat into the first empty slot or one within
				// 0.1 s of it. When all 10 slots hold other values, the interval is dropped.
				if (getTempo)
				{
					for (int i = 0; i < beatDistances.Length; i++)
					{
						if (beatDistances[i] == 0)
						{
							beatDistances[i] = time - lastPeakTime;
							beatDistHits[i]++;
							break;
						}
						else if (Mathf.Abs(time - lastPeakTime - beatDistances[i]) < 0.1f)
						{
							beatDistHits[i]++;
							break;
						}
					}
				}
				// Replacing the newest frame with the mean damps its effect on the next
				// comparison.
				frameBuffer[frameBuffer.Length - 1] = avg;
				lastPeakTime = time;
				beat = true;
			}
			currentAvg = avg;
			return beat;
		}

		public void DebugTempoData()
		{
			for (int i = 0; i < beatDistances.Length; i++)
			{
				Debug.Log("Time: " + beatDistances[i] + "\tHits: " + beatDistHits[i]);
			}
		}
		/// <summary>
		/// Mean of absolute values; an empty array gives NaN from 0/0.
		/// </summary>
		protected float avgData(double[] data)
		{
			float V = 0f;
			for (int i = 0; i < data.Length; i++)
				V += Mathf.Abs((float)data[i]);
			V /= data.Length;
			return V;
		}
	}

	/// <summary>
	/// Peak detector: a beat needs the window maximum to rise over the previous window's, exceed
	/// minPeakAmp, and come more than minDeltaTime after the last beat. Its argument order differs
	/// from EnergyBeatDetector's.
	/// </summary>
	public class BeatDetector
	{

		protected float bpm;
		protected LevelAudioListener channel;
		protected double currentAmp;
		protected double lastAmp;
		protected float lastBeatTime;
		protected bool growing = false;
		protected int bufferSize = 1;

		public BeatDetector(LevelAudioListener l)
		{
			channel = l;
		}
		public virtual bool findBeat(double[] band, float time, float minPeakAmp, float minDeltaTime)
		{
			bool beat = false;
			double max = getMax(band);
			if (max > lastAmp)
			{
				growing = true;
				if (max > minPeakAmp && (time - lastBeatTime) > minDeltaTime)
				{
					beat = true;
					lastBeatTime = time;
				}
			}
			lastAmp = max;
			return beat;
		}

		protected int getMaxIndex(double[] data)
		{

			int I = 0;
			double M = 0;
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] > M)
				{
					M = data[i];
					I = i;
				}
			}
			return I;
		}

		/// <summary>
		/// Starts from 0, so an all-negative array yields 0 (and getMaxIndex yields 0).
		/// </summary>
		protected double getMax(double[] data)
		{
			double M = 0;
			for (int i = 0; i < data.Length; i++)
			{
				if (data[i] > M)
				{
					M = data[i];
				}
			}
			return M;
		}
	}

	// Use this for initialization
	void Start()
	{
		// Expects a SubjectBehaviour on the parent and an AudioLevel on the grandparent.
		subject = transform.parent.GetComponent<SubjectBehaviour>();
		level = transform.parent.parent.GetComponent<AudioLevel>();

		kickBeatDetector = new EnergyBeatDetector(this, bandBufferFrames);
		snareBeatDetector = new EnergyBeatDetector(this, bandBufferFrames);
		cymbalBeatDetector = new EnergyBeatDetector(this, bandBufferFrames);
		rideBeatDetector = new EnergyBeatDetector(this, bandBufferFrames);
		SearchMusicFiles(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic), "*");
	}

	List<string> filesFound = new List<string>();
	Vector2 scrollViewVector = Vector2.zero;
	string innerText = "I am inside the ScrollView";
	bool musicLoaded = false;
	WWW www;
	string pickedFilePath = string.Empty;

	//Très fruste, sans gestion d'exception!
	void LoadMusicFile(string s)
	{
		Debug.Log("Loading file: " + WWW.EscapeURL(s));
		pickedFilePath = s;
		www = new WWW(s);
	}

	/// <summary>
	/// Searches all subdirectories; extensions are lowercased before matching, so ".WAV" files are
	/// found too. A missing folder leaves the list empty.
	/// </summary>
	void SearchMusicFiles(string sDir, string search)
	{
		if (!System.IO.Directory.Exists(sDir))
			return;
		foreach (string f in System.IO.Directory.GetFiles(sDir, search, System.IO.SearchOption.AllDirectories))
		{
			if (mediaExtensions.Contains(System.IO.Path.GetExtension(f).ToLower()))
				filesFound.Add(f);
		}
	}

	// Lists the files found as buttons until one is picked and loaded.
	void OnGUI()
	{
		if (musicLoaded)
			return;
		GUI.skin = skin;
		for (int i = 0; i < filesFound.Count; i++)
		{
			if (GUI.Button(new Rect(10, 10 + i * 30, 400, 25), System.IO.Path.GetFileName(filesFound[i])))
				LoadMusicFile(filesFound[i]);
		}
	}

	void ReadAudioData()
	{

		if (audio.clip == null)
		{
			return;
		}
		float[] sampleData;
		elapsed = 0;
		// One window is 0.023 s of frames; at 44100 Hz that is 1014. The buffer holds that many
		// frames for every channel.
		int step = (int)(audio.clip.frequency * 0.023f);
		sampleData = new float[audio.clip.channels * step];
		while (elapsed < audio.clip.samples)
		{
			audio.clip.GetData(sampleData, elapsed);
			timeElapsed = (float)elapsed / audio.clip.frequency;
			ProcessAudioData(sampleData, audio.clip.channels);
			elapsed += step;
		}
		Debug.Log("Done processing : " + timeElapsed + " seconds");
		Debug.Log("Times occurrencies: ");
		kickBeatDetector.DebugTempoData();
		snareBeatDetector.DebugTempoData();

		// After the scan, timeElapsed restarts from 0 as the playback clock that Update keeps the
		// audio in line with.
		timeElapsed = 0;
		audio.Play();
		doneProcessing = true;
		SendMessageUpwards("LevelCreated");
	}
	void UnSignData(double[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = Mathf.Abs((float)data[i]);
		}
	}
	/// <summary>
	/// The first half keeps the signed real parts; each index in the second half adds its absolute
	/// value onto a mirrored slot. With 8 values, indices 4, 5, 6 and 7 fold onto 3, 2, 1 and 0.
	/// </summary>
	double[] fixAudioDataComplex(alglib.complex[] data)
	{
		double[] processedData = new double[data.Length / 2];
		for (int i = 0; i < data.Length; i++)
		{
			if (i < processedData.Length)
			{
				processedData[i] = data[i].x;
			}
			else
			{
				processedData[processedData.Length - (i - processedData.Length) - 1] += Mathf.Abs((float)data[i].x);
			}
		}
		return processedData;
	}

	double[] fixAudioData(float[] data)
	{
		double[] processedData = new double[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			processedData[i] += Mathf.Abs(data[i]);
		}
		return processedData;
	}
	double[] fixAudioData(double[] data)
	{
		double[] processedData = new double[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			processedData[i] += Mathf.Abs((float)data[i]);
		}
		return processedData;
	}
	/// <summary>
	/// Draws the last captured buffer's spectrum right to left, 0.2 units per bin with six colour
	/// bands. Each tempo slot is drawn as a vertical line at x = interval - 2, as tall as its hit
	/// count. barsSample must already be set by OnAudioFilterRead.
	/// </summary>
	void debugWaveFFT()
	{
		alglib.complex[] y;
		alglib.fftr1d(barsSample, out y);
		double[] cy = fixAudioDataComplex(y);
		UnSignData(cy);
		float scale = 0.2f;
		Color[] colors = new Color[] { Color.white, Color.green, Color.blue, Color.yellow, Color.red, Color.magenta };
		float max = 0;
		int ind = 0;
		for (int i = 0; i < cy.Length - 1; i++)
		{
			Debug.DrawLine(new Vector3((y.Length * 0.5f) * scale - i * scale, (float)cy[i], 0), new Vector3((y.Length * 0.5f) * scale - (i + 1) * scale, (float)cy[i + 1], 0), colors[i / (1 + cy.Length / colors.Length)]);
			if (cy[i] > max)
			{
				max = (float)cy[i];
				ind = i;
			}
		}
		for (int i = 0; i < kickBeatDetector.beatDistances.Length; i++)
		{
			Debug.DrawLine(new Vector3(kickBeatDetector.beatDistances[i] - 2, 0, 0), new Vector3(kickBeatDetector.beatDistances[i] - 2, (float)kickBeatDetector.beatDistHits[i], 0));
		}

	}
	void debugWave()
	{
		double[] processedData = fixAudioData(barsSample);
		float scale = 0.2f;
		Color[] colors = new Color[] { Color.white, Color.green, Color.blue, Color.yellow, Color.red, Color.magenta };
		float max = 0;
		int ind = 0;
		for (int i = 0; i < processedData.Length - 1; i++)
		{
			Debug.DrawLine(new Vector3((processedData.Length * 0.5f) * scale - i * scale, (float)processedData[i] * 100, 0), new Vector3((processedData.Length * 0.5f) * scale - (i + 1) * scale, (float)processedData[i + 1] * 100, 0), colors[i / (1 + processedData.Length / colors.Length)]);
			if (processedData[i] > max)
			{
				max = (float)processedData[i];
				ind = i;
			}
		}
		for (int i = 0; i < kickBeatDetector.beatDistances.Length; i++)
		{
			Debug.DrawLine(new Vector3(kickBeatDetector.beatDistances[i] - 2, 0, 0), new Vector3(kickBeatDetector.beatDistances[i] - 2, (float)kickBeatDetector.beatDistHits[i], 0));
		}

	}

	// Update is called once per frame
	void Update()
	{
		if (!musicLoaded && www != null && www.progress == 1)
		{
			audio.clip = www.GetAudioClip(false, false);
			musicLoaded = true;
			Debug.Log("Music loaded" + www.bytes.Length);
		}

		if (audio.clip == null)
		{
			return;
		}
		// The clip is analysed once; its end or a pause does not start it again.
		if (!doneProcessing && !audio.isPlaying && audio.clip.isReadyToPlay)
		{
			ReadAudioData();
		}
		timeElapsed += Time.deltaTime;
		// Audio time is moved only when it drifts more than 0.08 s from the frame clock.
		if (subject != null && subject.playing && Mathf.Abs(audio.time - timeElapsed) > 0.08f)
		{
			audio.time = timeElapsed;
		}

	}

	double[] barsSample;
	int sampleCount = 0;
	/// <summary>
	/// Unity calls this on the audio thread for each buffer; barsSample is replaced every time.
	/// </summary>
	void OnAudioFilterRead(float[] data, int channels)
	{
		barsSample = ConvertAudioData(data);
	}

	private double[] ConvertAudioData(float[] f)
	{
		// With COMPRESSION 1, every sample is copied straight into a double.
		int COMPRESSION = 1;
		int SAMPLE_SIZE = f.Length / COMPRESSION;
		double[] s = new double[SAMPLE_SIZE];
		for (int i = 0; i < s.Length; i++)
		{
			if (i % COMPRESSION == 0)
			{
				s[i] = f[i / COMPRESSION];
			}
		}
		return s;
	}
	/// <summary>
	/// The whole window goes to the kick detector, reported as "cymbal". Only if that finds nothing
	/// are the ten samples at indices 70–79 tested at twice the threshold, reported as "beat". At
	/// most one beat is sent per window.
	/// </summary>
	void ProcessAudioData(float[] data, int channels)
	{
		double[] processedData = fixAudioData(data);
		if (kickBeatDetector.findBeat(
			processedData,
			timeElapsed,
			minBeatDeltaTime,
			minPeakAmp,
			false))
		{
			level.AddBeat(timeElapsed, "cymbal");
		}
		else if (cymbalBeatDetector.findBeat(
				subArray(processedData, 70, 80),
				timeElapsed,
				minBeatDeltaTime,
				minPeakAmp * 2,
				false))
		{
			level.AddBeat(timeElapsed, "beat");
		}
	}
	/// <summary>
	/// Copies the half-open range [begins, ends); the float version also takes absolute values.
	/// </summary>
	double[] subArray(double[] data, int begins, int ends)
	{
		double[] subData = new double[ends - begins];

		for (int i = 0; i < subData.Length; i++)
		{
			subData[i] = data[begins + i];
		}
		return subData;
	}

	double[] subArray(float[] data, int begins, int ends)
	{
		double[] subData = new double[ends - begins];

		for (int i = 0; i < subData.Length; i++)
		{
			subData[i] = Mathf.Abs(data[begins + i]);
		}
		return subData;
	}
}
