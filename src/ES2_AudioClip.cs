/*
 * Saves an AudioClip with Easy Save 2 as a field count of 5, followed by the name, sample count,
 * channel count, frequency and raw float samples. Read loops up to the stored count and handles
 * each index in turn. It creates the clip only at index 4, once the header values have been read.
 */
using UnityEngine;
using System;
using System.ComponentModel;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed class ES2_AudioClip : ES2Type
{
	public ES2_AudioClip() : base(typeof(AudioClip))
	{
		key = 25;
	}

	public override void Write(object data, ES2Writer writer)
	{
		AudioClip clip = (AudioClip) data;

        writer.writer.Write((byte)5);

		// Samples are interleaved, so the buffer needs samples times channels floats. For example,
		// 44100 stereo samples need 88200 floats.
		float[] sampleData = new float[clip.samples*clip.channels];
		clip.GetData(sampleData, 0);

        writer.writer.Write(clip.name);
        writer.writer.Write(clip.samples);
        writer.writer.Write(clip.channels);
        writer.writer.Write(clip.frequency);
        writer.Write(sampleData);
	}

	public override object Read(ES2Reader reader)
	{
		AudioClip clip = null;
        string name = String.Empty;
        int samples = 0,channels = 0,frequency = 0;
		float[] samplesData;
		// If the stored count is below 5, reading stops early and returns null, because the clip
		// is only built at index 4.
		for(int i = 0, imax = reader.reader.ReadByte(); i < imax; ++i)
		{
			switch(i)
			{
			case 0:
                name = reader.reader.ReadString();
				break;
			case 1:
                samples = reader.reader.ReadInt32();
				break;
			case 2:
                channels = reader.reader.ReadInt32();
				break;
			case 3:
                frequency = reader.reader.ReadInt32();
				break;
			case 4:
                clip = AudioClip.Create(name, samples, channels, frequency, false);
                samplesData = reader.ReadArray<float>(new ES2_float());
                clip.SetData(samplesData, 0);
				break;
			default:
                return clip;
			}
		}
        return clip;
	}
}
