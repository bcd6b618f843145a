// Stand-in for the Unity engine (UnityEngine): textures keeping their pixels (Texture2D writes real PNGs), render and movie textures.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum FilterMode
	{
		Point = 0,
		Bilinear = 1
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Default = 7
	}

	public enum RenderTextureReadWrite
	{
		Default = 0,
		Linear = 1
	}

	public class Texture : Object
	{
		/// <summary>Row by row from the bottom; null while the texture holds no pixels (a render texture not yet written).</summary>
		internal Color[] pixels;

		private int widthValue;
		private int heightValue;
		private FilterMode filterModeValue = FilterMode.Bilinear;
		private TextureWrapMode wrapModeValue = TextureWrapMode.Repeat;
		private int anisoLevelValue = 1;
		private float mipMapBiasValue;

		public virtual int width { get { return widthValue; } set { widthValue = value; } }
		public virtual int height { get { return heightValue; } set { heightValue = value; } }
		public FilterMode filterMode { get { return filterModeValue; } set { filterModeValue = value; } }
		public TextureWrapMode wrapMode { get { return wrapModeValue; } set { wrapModeValue = value; } }
		public int anisoLevel { get { return anisoLevelValue; } set { anisoLevelValue = value; } }
		public float mipMapBias { get { return mipMapBiasValue; } set { mipMapBiasValue = value; } }

		/// <summary>The index of pixel (x, y), repeated or clamped by wrapMode.</summary>
		internal int PixelIndex(int x, int y)
		{
			int w = width;
			int h = height;
			if (wrapModeValue == TextureWrapMode.Repeat)
			{
				x = (x % w + w) % w;
				y = (y % h + h) % h;
			}
			else
			{
				x = x < 0 ? 0 : (x >= w ? w - 1 : x);
				y = y < 0 ? 0 : (y >= h ? h - 1 : y);
			}
			return y * w + x;
		}
	}

	public sealed class Texture2D : Texture
	{
		private TextureFormat formatValue;
		private bool mipmap;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true)
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			formatValue = format;
			this.mipmap = mipmap;
			pixels = new Color[width * height];
		}

		public TextureFormat format { get { return formatValue; } }

		public int mipmapCount
		{
			get
			{
				if (!mipmap)
				{
					return 1;
				}
				int count = 1;
				for (int size = Mathf.Max(width, height); size > 1; size /= 2)
				{
					count++;
				}
				return count;
			}
		}

		/// <summary>Nothing to upload: the pixels are read back as set.</summary>
		public void Apply()
		{
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[PixelIndex(x, y)];
		}

		/// <summary>Bilinear between the four nearest pixels at normalized (u, v), wrapped by wrapMode.</summary>
		public Color GetPixelBilinear(float u, float v)
		{
			float x = u * width - 0.5f;
			float y = v * height - 0.5f;
			int x0 = Mathf.FloorToInt(x);
			int y0 = Mathf.FloorToInt(y);
			float fx = x - x0;
			float fy = y - y0;
			Color bottom = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), fx);
			Color top = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), fx);
			return Color.Lerp(bottom, top, fy);
		}

		public Color[] GetPixels()
		{
			return (Color[])pixels.Clone();
		}

		/// <summary>Stored at the format's precision (8 bits a channel; RGB24 has alpha 1).</summary>
		public void SetPixel(int x, int y, Color color)
		{
			pixels[PixelIndex(x, y)] = Stored(color);
		}

		public void SetPixels(Color[] colors)
		{
			for (int i = 0; i < pixels.Length && i < colors.Length; i++)
			{
				pixels[i] = Stored(colors[i]);
			}
		}

		/// <summary>Copies the rectangle from RenderTexture.active to (destX, destY), when that holds pixels.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			// With no active render texture this copies nothing and leaves the pixels unchanged,
			// whereas Unity reads from the screen; an active render texture that holds no pixels
			// also leaves them unchanged.
			if (from == null || from.pixels == null)
			{
				return;
			}
			int sx = (int)source.x;
			int sy = (int)source.y;
			for (int j = 0; j < (int)source.height; j++)
			{
				for (int i = 0; i < (int)source.width; i++)
				{
					int x = sx + i;
					int y = sy + j;
					int dx = destX + i;
					int dy = destY + j;
					if (x >= 0 && x < from.width && y >= 0 && y < from.height && dx >= 0 && dx < width && dy >= 0 && dy < height)
					{
						pixels[dy * width + dx] = Stored(from.pixels[y * from.width + x]);
					}
				}
			}
		}

		/// <summary>A PNG file (8-bit RGBA) of the pixels.</summary>
		public byte[] EncodeToPNG()
		{
			int w = width;
			int h = height;
			byte[] raw = new byte[h * (1 + 4 * w)];
			int pos = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				raw[pos++] = 0;
				for (int x = 0; x < w; x++)
				{
					Color c = pixels[y * w + x];
					raw[pos++] = ToByte(c.r);
					raw[pos++] = ToByte(c.g);
					raw[pos++] = ToByte(c.b);
					raw[pos++] = ToByte(c.a);
				}
			}

			MemoryStream zlib = new MemoryStream();
			zlib.WriteByte(0x78);
			zlib.WriteByte(0x9C);
			using (DeflateStream deflate = new DeflateStream(zlib, CompressionMode.Compress, true))
			{
				deflate.Write(raw, 0, raw.Length);
			}
			WriteUInt32(zlib, Adler32(raw));

			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			MemoryStream header = new MemoryStream();
			WriteUInt32(header, (uint)w);
			WriteUInt32(header, (uint)h);
			// Bit depth 8 and colour type 6 make every PNG RGBA whatever the texture's format, so
			// an RGB24 texture gains an alpha channel of 255; Unity encodes RGB24 textures without
			// alpha.
			header.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
			WriteChunk(png, "IHDR", header.ToArray());
			WriteChunk(png, "IDAT", zlib.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private Color Stored(Color c)
		{
			return new Color(
				ToByte(c.r) / 255f,
				ToByte(c.g) / 255f,
				ToByte(c.b) / 255f,
				formatValue == TextureFormat.RGB24 ? 1f : ToByte(c.a) / 255f);
		}

		private static byte ToByte(float value)
		{
			return (byte)Mathf.Round(Mathf.Clamp01(value) * 255f);
		}

		private static void WriteChunk(Stream stream, string type, byte[] data)
		{
			byte[] typeBytes = System.Text.Encoding.ASCII.GetBytes(type);
			WriteUInt32(stream, (uint)data.Length);
			stream.Write(typeBytes, 0, 4);
			stream.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFFu;
			crc = Crc32(crc, typeBytes);
			crc = Crc32(crc, data);
			WriteUInt32(stream, crc ^ 0xFFFFFFFFu);
		}

		private static void WriteUInt32(Stream stream, uint value)
		{
			stream.WriteByte((byte)(value >> 24));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)value);
		}

		private static uint Crc32(uint crc, byte[] data)
		{
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
				}
			}
			return crc;
		}

		private static uint Adler32(byte[] data)
		{
			uint a = 1;
			uint b = 0;
			foreach (byte d in data)
			{
				a = (a + d) % 65521;
				b = (b + a) % 65521;
			}
			return (b << 16) | a;
		}
	}

	/// <summary>
	/// Holds pixels only once something writes them (GL.Clear, Graphics.Blit). Created by Create() or
	/// by being used as a target; Release() drops the contents.
	/// </summary>
	public class RenderTexture : Texture
	{
		private static RenderTexture activeValue;

		private int depthValue;
		private RenderTextureFormat formatValue;
		private RenderTextureReadWrite readWrite;
		private bool created;

		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default, RenderTextureReadWrite.Default)
		{
		}

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
		{
			this.width = width;
			this.height = height;
			depthValue = depth;
			formatValue = format;
			this.readWrite = readWrite;
		}

		/// <summary>The current render target (null: the screen); setting one creates it.</summary>
		public static RenderTexture active
		{
			get { return activeValue; }
			set
			{
				activeValue = value;
				if (value != null)
				{
					value.created = true;
				}
			}
		}

		public override int width
		{
			get { return base.width; }
			set
			{
				base.width = value;
				pixels = null;
			}
		}

		public override int height
		{
			get { return base.height; }
			set
			{
				base.height = value;
				pixels = null;
			}
		}

		public int depth { get { return depthValue; } set { depthValue = value; } }
		public RenderTextureFormat format { get { return formatValue; } set { formatValue = value; } }

		/// <summary>
		/// Only sets the flag and always returns true, allocating nothing; Unity's Create makes the
		/// texture on the graphics device.
		/// </summary>
		public bool Create()
		{
			created = true;
			return true;
		}

		public bool IsCreated()
		{
			return created;
		}

		public void Release()
		{
			created = false;
			pixels = null;
		}

		internal void MarkCreated()
		{
			created = true;
		}
	}

	/// <summary>
	/// Plays for its duration of game time (stand-in: settable; 0 means until stopped), or until
	/// stopped when looping.
	/// </summary>
	public sealed class MovieTexture : Texture
	{
		// Game time is a float sum of steps: ends are compared with the engine loop's tolerance.
		private const float TimeTolerance = 1e-4f;

		private bool loopValue;
		private float durationValue;
		private bool playing;
		private float position;
		private float playStart;

		public bool loop { get { return loopValue; } set { loopValue = value; } }
		public float duration { get { return durationValue; } set { durationValue = value; } }

		public bool isPlaying
		{
			get
			{
				if (playing && !loopValue && durationValue > 0f && position + Time.time - playStart + TimeTolerance >= durationValue)
				{
					playing = false;
					position = 0f;
				}
				return playing;
			}
		}

		/// <summary>Starts, or resumes after Pause.</summary>
		public void Play()
		{
			if (!isPlaying)
			{
				playing = true;
				playStart = Time.time;
			}
		}

		public void Pause()
		{
			if (isPlaying)
			{
				position += Time.time - playStart;
				playing = false;
			}
		}

		public void Stop()
		{
			playing = false;
			position = 0f;
		}
	}
}
