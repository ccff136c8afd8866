// Stand-in for Unity's Texture, Texture2D and RenderTexture (engine not available here): nothing is drawn, so every
// pixel read from the screen is opaque black and from a render texture transparent black; a Texture2D keeps its pixels
// and encodes them as a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0
	}

	public class Texture : Object
	{
		internal int _width;
		internal int _height;

		internal Texture() { }

		public int width { get { return _width; } }
		public int height { get { return _height; } }
	}

	public sealed class Texture2D : Texture
	{
		readonly TextureFormat _format;
		readonly Color32[] _pixels;

		/// <summary>A blank image of that size: transparent black, or opaque black for RGB24.</summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			if (width <= 0 || height <= 0) throw new ArgumentException("Texture dimensions must be positive: " + width + "x" + height);
			_width = width;
			_height = height;
			_format = textureFormat;
			_pixels = new Color32[width * height];
			if (!HasAlpha) for (int i = 0; i < _pixels.Length; i++) _pixels[i].a = 255;
		}

		bool HasAlpha { get { return _format != TextureFormat.RGB24; } }

		/// <summary>
		/// Copies the <paramref name="source"/> rectangle of the active render texture, or of the screen when none is active,
		/// to (<paramref name="destX"/>, <paramref name="destY"/>); what lies outside either is left out, with an error as in Unity.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			RenderTexture from = RenderTexture.active;
			int srcW = from ? from.width : Screen.width;
			int srcH = from ? from.height : Screen.height;
			Color32 blank = from ? new Color32(0, 0, 0, 0) : new Color32(0, 0, 0, 255);
			if (!HasAlpha) blank.a = 255;
			int x0 = Mathf.RoundToInt(source.x), y0 = Mathf.RoundToInt(source.y);
			int w = Mathf.RoundToInt(source.width), h = Mathf.RoundToInt(source.height);
			if (x0 < 0 || y0 < 0 || x0 + w > srcW || y0 + h > srcH || destX < 0 || destY < 0 || destX + w > _width || destY + h > _height)
				Debug.LogError("Trying to read pixel out of bounds");
			for (int y = 0; y < h; y++)
			{
				for (int x = 0; x < w; x++)
				{
					int sx = x0 + x, sy = y0 + y, dx = destX + x, dy = destY + y;
					if (sx < 0 || sy < 0 || sx >= srcW || sy >= srcH || dx < 0 || dy < 0 || dx >= _width || dy >= _height) continue;
					_pixels[dy * _width + dx] = blank;
				}
			}
		}

		/// <summary>There is no graphics card to upload to.</summary>
		public void Apply() { }

		/// <summary>The pixels as a PNG file: RGBA, or RGB for an RGB24 texture; the first row is the top one.</summary>
		public byte[] EncodeToPNG()
		{
			int channels = HasAlpha ? 4 : 3;
			var raw = new byte[(_width * channels + 1) * _height];
			int i = 0;
			for (int y = _height - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < _width; x++)
				{
					Color32 c = _pixels[y * _width + x];
					raw[i++] = c.r;
					raw[i++] = c.g;
					raw[i++] = c.b;
					if (HasAlpha) raw[i++] = c.a;
				}
			}
			using (var png = new MemoryStream())
			{
				png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				var header = new byte[13];
				WriteBigEndian(header, 0, (uint)_width);
				WriteBigEndian(header, 4, (uint)_height);
				header[8] = 8;
				header[9] = (byte)(HasAlpha ? 6 : 2);
				WriteChunk(png, "IHDR", header);
				using (var data = new MemoryStream())
				{
					using (var z = new ZLibStream(data, CompressionLevel.Optimal, true)) z.Write(raw, 0, raw.Length);
					WriteChunk(png, "IDAT", data.ToArray());
				}
				WriteChunk(png, "IEND", new byte[0]);
				return png.ToArray();
			}
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			WriteBigEndian(head, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = Crc32(Crc32(0xFFFFFFFFu, head, 4, 4), data, 0, data.Length) ^ 0xFFFFFFFFu;
			var tail = new byte[4];
			WriteBigEndian(tail, 0, crc);
			s.Write(tail, 0, 4);
		}

		static void WriteBigEndian(byte[] buffer, int offset, uint value)
		{
			buffer[offset] = (byte)(value >> 24);
			buffer[offset + 1] = (byte)(value >> 16);
			buffer[offset + 2] = (byte)(value >> 8);
			buffer[offset + 3] = (byte)value;
		}

		static uint Crc32(uint crc, byte[] data, int offset, int count)
		{
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
			}
			return crc;
		}
	}

	public sealed class RenderTexture : Texture
	{
		/// <summary>Only the size matters: nothing is ever drawn into it.</summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			_width = width;
			_height = height;
		}

		/// <summary>The render texture ReadPixels reads from; null means the screen.</summary>
		public static RenderTexture active { get; set; }
	}
}
