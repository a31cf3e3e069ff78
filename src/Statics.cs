/*
 * Turns an AudioClip into WAV bytes: a 44-byte header, then one 16-bit sample per float.
 */
using System.IO;
using System.Text;
using UnityEngine;

public static class Statics
{
	// The clip's samples as a RIFF WAV file, 16-bit PCM.
	public static byte[] ClipToWav(AudioClip clip)
	{
		float[] data = new float[clip.samples * clip.channels];
		clip.GetData(data, 0);

		MemoryStream stream = new MemoryStream();
		BinaryWriter w = new BinaryWriter(stream);
		w.Write(Encoding.ASCII.GetBytes("RIFF"));
		// The RIFF size is the file length less 8: the 44 header bytes plus two per sample.
		w.Write(36 + data.Length * 2);
		w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
		w.Write(16);
		w.Write((short)1);
		w.Write((short)clip.channels);
		w.Write(clip.frequency);
		// Bytes per second: for example, 44100 Hz stereo gives 176400.
		w.Write(clip.frequency * clip.channels * 2);
		w.Write((short)(clip.channels * 2));
		w.Write((short)16);
		w.Write(Encoding.ASCII.GetBytes("data"));
		w.Write(data.Length * 2);
		for (int i = 0; i < data.Length; i++)
			w.Write((short)Mathf.RoundToInt(Mathf.Clamp(data[i], -1f, 1f) * 32767));
		w.Flush();
		return stream.ToArray();
	}
}
