// Stand-in for the Unity engine (UnityEngine): textures (pixels kept in memory, real PNG decoding and
// encoding), render textures (blank pixels) and text assets.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	/// <summary>
	/// Unity's TextureWrapMode also has mirror modes, but this stub offers only Repeat and Clamp.
	/// </summary>
	public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

	public class Texture : Object
	{
		protected int m_nWidth;
		protected int m_nHeight;

		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;

		protected Texture() { }

		public virtual int width { get { return m_nWidth; } }
		public virtual int height { get { return m_nHeight; } }
	}

	public sealed class Texture2D : Texture
	{
		private TextureFormat m_eFormat;
		private bool m_bMipmap;
		private Color[] m_vPixels;

		public Texture2D(int _Width, int _Height) : this(_Width, _Height, TextureFormat.ARGB32, true) { }
		public Texture2D(int _Width, int _Height, TextureFormat _Format, bool _Mipmap)
		{
			m_eFormat = _Format;
			m_bMipmap = _Mipmap;
			Allocate(_Width, _Height);
		}

		private void Allocate(int _Width, int _Height)
		{
			m_nWidth = Math.Max(0, _Width);
			m_nHeight = Math.Max(0, _Height);
			m_vPixels = new Color[m_nWidth * m_nHeight];
		}

		public TextureFormat format { get { return m_eFormat; } }

		private int Wrap(int _Value, int _Size)
		{
			if (wrapMode == TextureWrapMode.Clamp)
				return Math.Min(Math.Max(_Value, 0), _Size - 1);
			return ((_Value % _Size) + _Size) % _Size;
		}
		public void SetPixel(int _X, int _Y, Color _Color)
		{
			if (_X >= 0 && _Y >= 0 && _X < m_nWidth && _Y < m_nHeight)
				m_vPixels[_Y * m_nWidth + _X] = _Color;
		}
		public void SetPixels(Color[] _Colors)
		{
			if (_Colors == null || _Colors.Length != m_vPixels.Length)
			{
				Debug.LogError("SetPixels: array size does not match the texture size.");
				return;
			}
			Array.Copy(_Colors, m_vPixels, m_vPixels.Length);
		}
		/// <summary>
		/// Unlike Unity, which uploads the pixels to the GPU and can rebuild mipmaps, these do
		/// nothing here, because the pixels already live in the array and no mipmaps are kept.
		/// </summary>
		public void Apply() { }
		public void Apply(bool _UpdateMipmaps) { }
		public void Apply(bool _UpdateMipmaps, bool _MakeNoLongerReadable) { }

		// Decodes PNG bytes into this texture, which takes their size; anything else is refused.
		public bool LoadImage(byte[] _Data)
		{
			int nWidth, nHeight;
			Color[] vPixels;
			// Only PNG is read here, so JPEG data, which Unity also loads, returns false and
			// leaves the texture's size and pixels untouched.
			if (!PngCodec.Decode(_Data, out nWidth, out nHeight, out vPixels))
				return false;
			m_nWidth = nWidth;
			m_nHeight = nHeight;
			m_vPixels = vPixels;
			m_eFormat = TextureFormat.ARGB32;
			return true;
		}

		public byte[] EncodeToPNG() { return PngCodec.Encode(m_nWidth, m_nHeight, m_vPixels); }

		// Copies a block of the active render texture (blank pixels) or of the screen (black) to (_DestX, _DestY).
		public void ReadPixels(Rect _Source, int _DestX, int _DestY)
		{
			RenderTexture coSource = RenderTexture.active;
			int nX0 = (int)_Source.x, nY0 = (int)_Source.y;
			int nWidth = (int)_Source.width, nHeight = (int)_Source.height;
			for (int j = 0; j < nHeight; ++j)
				for (int i = 0; i < nWidth; ++i)
				{
					Color vColor = Color.black;
					if (coSource != null)
						vColor = coSource.GetPixel(nX0 + i, nY0 + j);
					SetPixel(_DestX + i, _DestY + j, vColor);
				}
		}
	}

	public sealed class RenderTexture : Texture
	{
		private static RenderTexture ms_Active;

		private int m_nDepth;
		[NonSerialized] private Color[] m_vPixels;

		public RenderTexture(int _Width, int _Height, int _Depth)
		{
			m_nWidth = _Width;
			m_nHeight = _Height;
			m_nDepth = _Depth;
		}

		public static RenderTexture active { get { return ms_Active; } set { ms_Active = value; } }
		public int depth { get { return m_nDepth; } set { m_nDepth = value; } }

		/// <summary>
		/// Unity pools temporary render textures and may hand back one released earlier, but this
		/// stub makes a new one on every call, and ReleaseTemporary only drops its pixels.
		/// </summary>
		public static RenderTexture GetTemporary(int _Width, int _Height, int _Depth) { return new RenderTexture(_Width, _Height, _Depth); }
		public static RenderTexture GetTemporary(int _Width, int _Height) { return GetTemporary(_Width, _Height, 0); }
		public static void ReleaseTemporary(RenderTexture _Texture) { if (_Texture != null) _Texture.Release(); }

		/// <summary>
		/// Unity allocates the texture on the GPU here, but this stub allocates nothing and always
		/// reports success, and GetPixel creates the blank pixels on its first call.
		/// </summary>
		public bool Create() { return true; }
		public void Release() { m_vPixels = null; }

		// Nothing renders here, so every pixel is blank.
		internal Color GetPixel(int _X, int _Y)
		{
			if (m_vPixels == null)
				m_vPixels = new Color[Math.Max(0, m_nWidth) * Math.Max(0, m_nHeight)];
			if (_X < 0 || _Y < 0 || _X >= m_nWidth || _Y >= m_nHeight)
				return Color.clear;
			return m_vPixels[_Y * m_nWidth + _X];
		}
	}

	public class TextAsset : Object
	{
		private byte[] m_vBytes = new byte[0];
		private string m_sText = "";

		public TextAsset() { }
		public TextAsset(string _Text) { m_sText = _Text ?? ""; m_vBytes = Encoding.UTF8.GetBytes(m_sText); }

		// A text asset from a file's bytes: text is their UTF-8 reading, without a byte order mark.
		internal static TextAsset FromBytes(byte[] _Bytes)
		{
			TextAsset coAsset = new TextAsset();
			coAsset.m_vBytes = _Bytes ?? new byte[0];
			int nStart = coAsset.m_vBytes.Length >= 3 && coAsset.m_vBytes[0] == 0xEF && coAsset.m_vBytes[1] == 0xBB && coAsset.m_vBytes[2] == 0xBF ? 3 : 0;
			coAsset.m_sText = Encoding.UTF8.GetString(coAsset.m_vBytes, nStart, coAsset.m_vBytes.Length - nStart);
			return coAsset;
		}

		public string text { get { return m_sText; } }
		public byte[] bytes { get { return m_vBytes; } }

		public override string ToString() { return m_sText; }
	}

	// Reads and writes PNG files: 8-bit (or 16-bit, high byte kept) grey, grey+alpha, RGB, RGBA and
	// palette images, not interlaced. Pixel arrays run bottom row first, as Unity's do.
	internal static class PngCodec
	{
		private static readonly byte[] ms_vSignature = { 137, 80, 78, 71, 13, 10, 26, 10 };
		private static uint[] ms_vCrcTable;

		public static byte[] Encode(int _Width, int _Height, Color[] _Pixels)
		{
			int nWidth = Math.Max(1, _Width), nHeight = Math.Max(1, _Height);
			byte[] vRaw = new byte[nHeight * (nWidth * 4 + 1)];
			for (int y = 0; y < nHeight; ++y)
			{
				int nRow = y * (nWidth * 4 + 1);
				vRaw[nRow] = 0;
				for (int x = 0; x < nWidth; ++x)
				{
					int nSource = (nHeight - 1 - y) * _Width + x;
					Color vColor = _Pixels != null && x < _Width && y < _Height && nSource < _Pixels.Length ? _Pixels[nSource] : Color.clear;
					int nAt = nRow + 1 + x * 4;
					vRaw[nAt] = ToByte(vColor.r); vRaw[nAt + 1] = ToByte(vColor.g); vRaw[nAt + 2] = ToByte(vColor.b); vRaw[nAt + 3] = ToByte(vColor.a);
				}
			}
			MemoryStream coCompressed = new MemoryStream();
			using (ZLibStream coZip = new ZLibStream(coCompressed, CompressionLevel.Optimal, true))
				coZip.Write(vRaw, 0, vRaw.Length);

			MemoryStream coOut = new MemoryStream();
			coOut.Write(ms_vSignature, 0, ms_vSignature.Length);
			byte[] vHeader = new byte[13];
			WriteInt(vHeader, 0, nWidth);
			WriteInt(vHeader, 4, nHeight);
			vHeader[8] = 8;
			vHeader[9] = 6;
			WriteChunk(coOut, "IHDR", vHeader);
			WriteChunk(coOut, "IDAT", coCompressed.ToArray());
			WriteChunk(coOut, "IEND", new byte[0]);
			return coOut.ToArray();
		}

		public static bool Decode(byte[] _Bytes, out int _Width, out int _Height, out Color[] _Pixels)
		{
			_Width = 0; _Height = 0; _Pixels = null;
			if (_Bytes == null || _Bytes.Length < 8)
				return false;
			for (int i = 0; i < 8; ++i)
				if (_Bytes[i] != ms_vSignature[i])
					return false;
			try
			{
				int nWidth = 0, nHeight = 0, nDepth = 0, nColorType = -1;
				byte[] vPalette = null, vAlpha = null;
				MemoryStream coData = new MemoryStream();
				int nAt = 8;
				while (nAt + 8 <= _Bytes.Length)
				{
					int nLength = ReadInt(_Bytes, nAt);
					string sType = Encoding.ASCII.GetString(_Bytes, nAt + 4, 4);
					if (nLength < 0 || nAt + 12 + nLength > _Bytes.Length)
						return false;
					int nData = nAt + 8;
					if (sType == "IHDR")
					{
						nWidth = ReadInt(_Bytes, nData);
						nHeight = ReadInt(_Bytes, nData + 4);
						nDepth = _Bytes[nData + 8];
						nColorType = _Bytes[nData + 9];
						// A non-zero interlace byte makes decoding fail here, though Unity's
						// LoadImage reads interlaced PNGs.
						if (_Bytes[nData + 12] != 0)
							return false;
					}
					else if (sType == "PLTE")
						vPalette = Slice(_Bytes, nData, nLength);
					else if (sType == "tRNS")
						vAlpha = Slice(_Bytes, nData, nLength);
					else if (sType == "IDAT")
						coData.Write(_Bytes, nData, nLength);
					else if (sType == "IEND")
						break;
					nAt += 12 + nLength;
				}
				int nChannels = nColorType == 0 ? 1 : nColorType == 2 ? 3 : nColorType == 3 ? 1 : nColorType == 4 ? 2 : nColorType == 6 ? 4 : 0;
				// Bit depths below 8 are refused here as well, unlike Unity's loader.
				if (nWidth <= 0 || nHeight <= 0 || nChannels == 0 || !(nDepth == 8 || (nDepth == 16 && nColorType != 3)) || (nColorType == 3 && vPalette == null))
					return false;

				int nSample = nDepth / 8;
				int nBpp = nChannels * nSample;
				int nStride = nWidth * nBpp;
				byte[] vRaw = Inflate(coData.ToArray(), nHeight * (nStride + 1));
				if (vRaw == null)
					return false;

				Color[] vPixels = new Color[nWidth * nHeight];
				byte[] vPrevious = new byte[nStride];
				byte[] vLine = new byte[nStride];
				for (int y = 0; y < nHeight; ++y)
				{
					int nRow = y * (nStride + 1);
					int nFilter = vRaw[nRow];
					for (int i = 0; i < nStride; ++i)
					{
						int nLeft = i >= nBpp ? vLine[i - nBpp] : 0;
						int nUp = vPrevious[i];
						int nUpLeft = i >= nBpp ? vPrevious[i - nBpp] : 0;
						int nValue = vRaw[nRow + 1 + i];
						switch (nFilter)
						{
							case 0: break;
							case 1: nValue += nLeft; break;
							case 2: nValue += nUp; break;
							case 3: nValue += (nLeft + nUp) / 2; break;
							case 4: nValue += Paeth(nLeft, nUp, nUpLeft); break;
							default: return false;
						}
						vLine[i] = (byte)nValue;
					}
					int nTarget = (nHeight - 1 - y) * nWidth;
					for (int x = 0; x < nWidth; ++x)
						vPixels[nTarget + x] = ToColor(vLine, x * nBpp, nSample, nColorType, vPalette, vAlpha);
					byte[] vSwap = vPrevious; vPrevious = vLine; vLine = vSwap;
				}
				_Width = nWidth; _Height = nHeight; _Pixels = vPixels;
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static Color ToColor(byte[] _Line, int _At, int _Sample, int _ColorType, byte[] _Palette, byte[] _Alpha)
		{
			switch (_ColorType)
			{
				case 0: { float f = _Line[_At] / 255f; return new Color(f, f, f, 1f); }
				case 4: { float f = _Line[_At] / 255f; return new Color(f, f, f, _Line[_At + _Sample] / 255f); }
				case 2: return new Color(_Line[_At] / 255f, _Line[_At + _Sample] / 255f, _Line[_At + 2 * _Sample] / 255f, 1f);
				case 6: return new Color(_Line[_At] / 255f, _Line[_At + _Sample] / 255f, _Line[_At + 2 * _Sample] / 255f, _Line[_At + 3 * _Sample] / 255f);
				default:
					int nIndex = _Line[_At];
					if (nIndex * 3 + 2 >= _Palette.Length)
						return Color.clear;
					float fAlpha = _Alpha != null && nIndex < _Alpha.Length ? _Alpha[nIndex] / 255f : 1f;
					return new Color(_Palette[nIndex * 3] / 255f, _Palette[nIndex * 3 + 1] / 255f, _Palette[nIndex * 3 + 2] / 255f, fAlpha);
			}
		}

		private static byte[] Inflate(byte[] _Data, int _Expected)
		{
			byte[] vOut = new byte[_Expected];
			using (ZLibStream coZip = new ZLibStream(new MemoryStream(_Data), CompressionMode.Decompress))
			{
				int nRead = 0, n;
				while (nRead < _Expected && (n = coZip.Read(vOut, nRead, _Expected - nRead)) > 0)
					nRead += n;
				return nRead == _Expected ? vOut : null;
			}
		}

		private static int Paeth(int _A, int _B, int _C)
		{
			int nP = _A + _B - _C;
			int nA = Math.Abs(nP - _A), nB = Math.Abs(nP - _B), nC = Math.Abs(nP - _C);
			return nA <= nB && nA <= nC ? _A : nB <= nC ? _B : _C;
		}

		private static byte ToByte(float _Value) { return (byte)Math.Round(Math.Min(Math.Max(_Value, 0f), 1f) * 255f); }
		private static byte[] Slice(byte[] _Bytes, int _At, int _Length) { byte[] v = new byte[_Length]; Array.Copy(_Bytes, _At, v, 0, _Length); return v; }
		private static int ReadInt(byte[] _Bytes, int _At) { return (_Bytes[_At] << 24) | (_Bytes[_At + 1] << 16) | (_Bytes[_At + 2] << 8) | _Bytes[_At + 3]; }
		private static void WriteInt(byte[] _Bytes, int _At, int _Value)
		{
			_Bytes[_At] = (byte)(_Value >> 24); _Bytes[_At + 1] = (byte)(_Value >> 16); _Bytes[_At + 2] = (byte)(_Value >> 8); _Bytes[_At + 3] = (byte)_Value;
		}

		// Length, type, data and the CRC-32 of type and data.
		private static void WriteChunk(Stream _Out, string _Type, byte[] _Data)
		{
			byte[] vHead = new byte[8];
			WriteInt(vHead, 0, _Data.Length);
			Encoding.ASCII.GetBytes(_Type, 0, 4, vHead, 4);
			_Out.Write(vHead, 0, 8);
			_Out.Write(_Data, 0, _Data.Length);
			uint nCrc = Crc(0xFFFFFFFFu, vHead, 4, 4);
			nCrc = Crc(nCrc, _Data, 0, _Data.Length) ^ 0xFFFFFFFFu;
			byte[] vCrc = new byte[4];
			WriteInt(vCrc, 0, (int)nCrc);
			_Out.Write(vCrc, 0, 4);
		}

		private static uint Crc(uint _Crc, byte[] _Bytes, int _At, int _Length)
		{
			if (ms_vCrcTable == null)
			{
				uint[] vTable = new uint[256];
				for (uint n = 0; n < 256; ++n)
				{
					uint c = n;
					for (int k = 0; k < 8; ++k)
						c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
					vTable[n] = c;
				}
				ms_vCrcTable = vTable;
			}
			for (int i = _At; i < _At + _Length; ++i)
				_Crc = ms_vCrcTable[(_Crc ^ _Bytes[i]) & 0xFF] ^ (_Crc >> 8);
			return _Crc;
		}
	}
}
