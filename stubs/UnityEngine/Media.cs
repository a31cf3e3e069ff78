// Stand-in for the Unity engine: renderers, sprites, textures, animators and audio hold their values; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using BigGustave;

namespace UnityEngine
{
	public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

	public class Material
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Color color = Color.white;
		public Texture2D mainTexture;
		public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
		public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public int sortingOrder;
		/// <summary>
		/// A new blank material on first read, where Unity copies the renderer's shared material.
		/// </summary>
		public Material material { get => mat ??= new Material(); set => mat = value; }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX, flipY;
		public SpriteMaskInteraction maskInteraction;
	}

	public class Sprite : Object
	{
		public Texture2D texture;
	}

	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }
		public Texture2D(int width, int height) { Resize(width, height); }
		void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }

		/// <summary>
		/// Outside the texture this gives clear black, where Unity clamps or repeats the
		/// coordinates by the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) =>
			x < 0 || y < 0 || x >= width || y >= height ? new Color(0, 0, 0, 0) : pixels[y * width + x];
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }

		// PNG rows run top to bottom; a texture's y runs bottom to top.
		public bool LoadImage(byte[] data)
		{
			Png png = Png.Open(data);
			Resize(png.Width, png.Height);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Pixel p = png.GetPixel(x, height - 1 - y);
					pixels[y * width + x] = new Color(p.R / 255f, p.G / 255f, p.B / 255f, p.A / 255f);
				}
			return true;
		}

		public byte[] EncodeToPNG()
		{
			var builder = PngBuilder.Create(width, height, true);
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					builder.SetPixel(new Pixel(Byte(c.r), Byte(c.g), Byte(c.b), Byte(c.a), false), x, height - 1 - y);
				}
			using var stream = new MemoryStream();
			builder.Save(stream);
			return stream.ToArray();
		}
		static byte Byte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);

		internal Texture2D Copy() { var t = new Texture2D(width, height) { name = name + "(Clone)" }; pixels.CopyTo(t.pixels, 0); return t; }
	}

	public class Animator : Behaviour
	{
		// The state last played, so that results can be read.
		public string state;
		public void Play(string stateName) { state = stateName; }
		/// <summary>
		/// The fade time is ignored and the state switches at once, unlike Unity's blend.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { state = stateName; }
	}

	public class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => (float)samples / frequency;

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		public bool SetData(float[] values, int offsetSamples) { Array.Copy(values, 0, data, offsetSamples * channels, Math.Min(values.Length, data.Length - offsetSamples * channels)); return true; }
		public bool GetData(float[] values, int offsetSamples) { Array.Copy(data, offsetSamples * channels, values, 0, Math.Min(values.Length, data.Length - offsetSamples * channels)); return true; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool mute, loop;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// isPlaying stays true until Pause or Stop, where Unity clears it when a clip that does
		/// not loop ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip sound, float volumeScale = 1) { lastOneShot = sound; }
		// The clip last played as a one-shot, so that results can be read.
		public AudioClip lastOneShot;
	}
}
