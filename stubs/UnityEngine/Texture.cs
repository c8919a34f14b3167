// Stand-in for the Unity engine: textures as pixel arrays in memory (row 0 is the bottom row, as in Unity).
using System;
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }

	public enum FilterMode { Bilinear, Trilinear }

	public enum TextureWrapMode { Repeat }

	public class Texture : Object
	{
		internal Color[] pixels;

		public int width { get; private set; }
		public int height { get; private set; }
		public FilterMode filterMode = FilterMode.Bilinear;
		public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
		public int anisoLevel = 1;
		public float mipMapBias;

		internal Texture (int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// The texture ReadPixels reads from; null is the screen.
		/// </summary>
		public static RenderTexture active;

		public RenderTexture (int width, int height, int depth) : base (width, height)
		{
		}
	}

	public class Texture2D : Texture
	{
		readonly TextureFormat format;

		public Texture2D (int width, int height, TextureFormat format, bool mipmap) : this (width, height, format, mipmap, false)
		{
		}

		public Texture2D (int width, int height, TextureFormat format, bool mipmap, bool linear) : base (width, height)
		{
			this.format = format;
		}

		// Coordinates outside the texture repeat or clamp by wrapMode, as GetPixel does in Unity.
		int Index (int x, int y)
		{
			x = ((x % width) + width) % width;
			y = ((y % height) + height) % height;
			return y * width + x;
		}

		/// <summary>
		/// Stores the colour as 8-bit channels hold it: clamped to 0..1, alpha 1 in RGB24.
		/// </summary>
		public void SetPixel (int x, int y, Color color)
		{
			pixels [Index (x, y)] = new Color (Mathf.Clamp01 (color.r), Mathf.Clamp01 (color.g), Mathf.Clamp01 (color.b),
				format == TextureFormat.RGB24 ? 1f : Mathf.Clamp01 (color.a));
		}

		public Color GetPixel (int x, int y)
		{
			return pixels [Index (x, y)];
		}

		/// <summary>
		/// Uploads to the graphics card in Unity; the pixels here are already live.
		/// </summary>
		public void Apply ()
		{
		}

		/// <summary>
		/// Copies the source rect of RenderTexture.active to (destX, destY). The screen holds no pixels, so with no active texture nothing changes.
		/// </summary>
		public void ReadPixels (Rect source, int destX, int destY)
		{
			RenderTexture src = RenderTexture.active;
			if (src == null)
				return;
			int sx = Mathf.RoundToInt (source.x), sy = Mathf.RoundToInt (source.y);
			int w = Mathf.RoundToInt (source.width), h = Mathf.RoundToInt (source.height);
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
					if (sx + x >= 0 && sx + x < src.width && sy + y >= 0 && sy + y < src.height
						&& destX + x >= 0 && destX + x < width && destY + y >= 0 && destY + y < height)
						SetPixel (destX + x, destY + y, src.pixels [(sy + y) * src.width + sx + x]);
		}

		/// <summary>
		/// A PNG of the pixels, top row first; RGB for RGB24, else RGBA.
		/// </summary>
		public byte[] EncodeToPNG ()
		{
			bool alpha = format != TextureFormat.RGB24;
			int n = alpha ? 4 : 3;
			var data = new byte[width * height * n];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++) {
					Color c = pixels [y * width + x];
					int i = ((height - 1 - y) * width + x) * n;
					data [i] = ToByte (c.r);
					data [i + 1] = ToByte (c.g);
					data [i + 2] = ToByte (c.b);
					if (alpha)
						data [i + 3] = ToByte (c.a);
				}
			using (var stream = new MemoryStream ()) {
				new ImageWriter ().WritePng (data, width, height, alpha ? ColorComponents.RedGreenBlueAlpha : ColorComponents.RedGreenBlue, stream);
				return stream.ToArray ();
			}
		}

		static byte ToByte (float v)
		{
			return (byte)Math.Round (Mathf.Clamp01 (v) * 255f);
		}
	}
}
