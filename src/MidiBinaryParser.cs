/*
 * On Start, wraps the assigned text asset's bytes in a memory stream and reads the MIDI header
 * chunk, only logging results and keeping nothing.
 */
using UnityEngine;
using System.IO;

public class MidiBinaryParser : MonoBehaviour {
	public TextAsset midiFile;

	int trackCount;
	float tempo;
	// Use this for initialization
	void Start () {
		Stream stream = new MemoryStream(midiFile.bytes);
		BinaryReader br = new BinaryReader(stream);
		ReadHeaderChunk (br);
	}

	void ReadHeaderChunk(BinaryReader br) {
		char[] id = br.ReadChars (4);
		// string.Compare returns 0 only for an exact "MThd" match; reading continues after either
		// log.
		if (string.Compare (new string (id), "MThd") != 0)
			Debug.Log ("Midi invalido");
		else
			Debug.Log ("Midi OK");
		// The size bytes are read as characters, so the log shows them as text, not a number.
		char[] chunkSize= br.ReadChars (4);
		Debug.Log ("ChunkSize: "+new string(chunkSize)); 
	}
	// Update is called once per frame
	void Update () {
				 
	}
}
