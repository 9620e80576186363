/*
 * Records the audio passing through this object's AudioSource to a WAV file. When a clip is put
 * into the static clpMicrophone, Update plays it and opens the file with a blank header.
 * OnAudioFilterRead on the audio thread then appends 16-bit samples. Once playback stops, or the
 * object is destroyed, the real header is written and the file is closed. The lock and pbooOutput
 * keep the audio thread from writing while the file is being opened or finished.
 */
using UnityEngine;
using System.IO;
public class MusicStreamSaver : MonoBehaviour 
{
	public float _LowPasFilter=22000f;

	public float _HiPasFilter=10f;
	public static AudioClip clpMicrophone;
	
	private int pintOutputRate = 44100;
	private string pstrFilename = "recTest.wav";
	private int pintHeaderSize = 44;//default for uncompressed wav
	private bool pbooOutput = false;
	
	private FileStream fileStream;
	// Held by the audio thread while it writes and by the main thread while it starts or ends a file.
	private object pobjLock = new object();
	
	private AudioSource pausAudio;
	
	/// <summary>
	/// The header is written with this same rate, so output is set to it before any audio plays.
	/// </summary>
	void Awake () {
		AudioSettings.outputSampleRate = pintOutputRate;
	}
	
	void Start () {
		pausAudio = audio;
	}
	
	void Update () {
		if (clpMicrophone != null) {
			pausAudio.clip = clpMicrophone;
			// Clearing the static right away means each assigned clip starts only one recording.
			clpMicrophone = null;
			if (pausAudio.clip != null) {
				pausAudio.Play();
				lock (pobjLock) {
					StartWriting(pstrFilename);
					pbooOutput = true;
				}
			}
		}
		
		// A source that has stopped playing ends the recording.
		if (pbooOutput && !pausAudio.isPlaying) {
			lock (pobjLock) {
				pbooOutput = false;
				WriteHeader();
			}
		}
	}
	
	void OnDestroy () {
		lock (pobjLock) {
			if (pbooOutput) {
				pbooOutput = false;
				WriteHeader();
			}
		}
	}
	
	
	private void StartWriting(string name) 
	{
		// A recording still open is closed first; the new one takes over its file.
		if (fileStream != null)
			fileStream.Close();
		fileStream = new FileStream(name, FileMode.Create);
		byte emptyByte = new byte();
		
		for (int i = 0; i < pintHeaderSize; i++) //preparing the header
		{
			fileStream.WriteByte(emptyByte);
		}		
	}
	void OnAudioFilterRead(float[] data ,int channels )
	{
		lock (pobjLock) {
			if (pbooOutput)
				ConvertAndWrite(data);
		}
	}
	
	/// <summary>
	/// Scales each sample by 32767 and truncates toward zero, so 0.5 becomes 16383 and -1 becomes
	/// -32767, then appends two bytes per sample.
	/// </summary>
	private void ConvertAndWrite (float[] dataSource) {
		
		short[] intData = new short[dataSource.Length];

		byte[] bytesData = new byte[dataSource.Length * 2];
		
		int rescaleFactor = 32767; //to convert float to Int16
		
		for (int i = 0; i<dataSource.Length; i++) {
			// Samples outside -1..1 are clipped, as the cast to short would wrap them.
			intData[i] = (short) (Mathf.Clamp(dataSource[i], -1f, 1f) * rescaleFactor);
			byte[] byteArr = new byte[2];
			byteArr = System.BitConverter.GetBytes(intData[i]);
			byteArr.CopyTo(bytesData, i * 2);
		}
		
		fileStream.Write(bytesData, 0, bytesData.Length);		
	}
	
	/// <summary>
	/// Seeks back over the 44 blank bytes and fills in a PCM header declaring two channels, 16 bits
	/// and pintOutputRate. The sizes come from the final length: one second of stereo at 44100 is
	/// 176400 data bytes, so the file is 176444 bytes, the RIFF size is 176436 and the data size is
	/// 176400.
	/// </summary>
	private void WriteHeader() {
		
		fileStream.Seek(0, SeekOrigin.Begin);
		
		byte[] riff = System.Text.Encoding.UTF8.GetBytes("RIFF");
		fileStream.Write(riff, 0, 4);
		
		byte[] chunkSize = System.BitConverter.GetBytes(fileStream.Length - 8);
		fileStream.Write(chunkSize, 0, 4);
		
		byte[] wave = System.Text.Encoding.UTF8.GetBytes("WAVE");
		fileStream.Write(wave, 0, 4);
		
		byte[] fmt = System.Text.Encoding.UTF8.GetBytes("fmt ");
		fileStream.Write(fmt, 0, 4);
		
		byte[] subChunk1 = System.BitConverter.GetBytes(16);
		fileStream.Write(subChunk1, 0, 4);
		
		ushort two = 2;
		ushort one = 1;
		
		byte[] audioFormat = System.BitConverter.GetBytes(one);
		fileStream.Write(audioFormat, 0, 2);
		
		byte[] numChannels = System.BitConverter.GetBytes(two);
		fileStream.Write(numChannels, 0, 2);
		
		byte[] sampleRate = System.BitConverter.GetBytes(pintOutputRate);
		fileStream.Write(sampleRate, 0, 4);
		
		byte[] byteRate = System.BitConverter.GetBytes(pintOutputRate * 4);
		// sampleRate * bytesPerSample*number of channels, here 44100*2*2
		fileStream.Write(byteRate, 0, 4);
		
		ushort blockAlign = 4;
		byte[] byteBlockAlign = System.BitConverter.GetBytes(blockAlign);
		fileStream.Write(byteBlockAlign, 0, 2);

		ushort bitsPerSample = 16;
		byte[] byteBitPerSample = System.BitConverter.GetBytes(bitsPerSample);
		fileStream.Write(byteBitPerSample, 0, 2);
		
		byte[] dataString = System.Text.Encoding.UTF8.GetBytes("data");
		fileStream.Write(dataString, 0, 4);

		byte[] subChunk2 = System.BitConverter.GetBytes(fileStream.Length - pintHeaderSize);
		fileStream.Write(subChunk2, 0, 4);
		
		fileStream.Close();
	}
	/// <summary>
	/// Calls to this compile away unless DEBUG_STREAM is defined.
	/// </summary>
	[System.Diagnostics.Conditional ("DEBUG_STREAM")]
	void Log (string strMsg)
	{
		Debug. Log (this.GetType().Name + " -> " + strMsg);
	}
}
