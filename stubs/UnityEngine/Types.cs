// Stand-in for the Unity engine: plain data types, enums and assets (Rect, Vector2, Vector3,
// Color, Texture, Texture2D, Font, AudioClip, AudioSource, GUITexture, HideInInspector).
using System;

namespace UnityEngine
{
	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return "(x:" + x.ToString("F2") + ", y:" + y.ToString("F2") + ", width:" + width.ToString("F2") + ", height:" + height.ToString("F2") + ")";
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public override string ToString()
		{
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ")";
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString()
		{
			return "(" + x.ToString("F1") + ", " + y.ToString("F1") + ", " + z.ToString("F1") + ")";
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }

		public override string ToString()
		{
			return "RGBA(" + r.ToString("F3") + ", " + g.ToString("F3") + ", " + b.ToString("F3") + ", " + a.ToString("F3") + ")";
		}
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextClipping { Overflow }

	public enum KeyCode { Escape = 27 }

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23 }

	public enum TextureFormat { RGB24 = 3 }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public class Texture : Object
	{
		internal int pixelWidth, pixelHeight;

		internal Texture()
		{
		}
	}

	/// <summary>No pixels are kept: there is no screen to read and nothing draws them.</summary>
	public class Texture2D : Texture
	{
		internal Texture2D()
		{
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			pixelWidth = width;
			pixelHeight = height;
		}

		public void ReadPixels(Rect source, int destX, int destY)
		{
		}

		public void Apply()
		{
		}
	}

	public class Font : Object
	{
		internal Font()
		{
		}
	}

	public class AudioClip : Object
	{
		internal AudioClip()
		{
		}
	}

	/// <summary>Plays nothing; keeps the clip and the playing state the game reads back.</summary>
	public class AudioSource : Behaviour
	{
		AudioClip current;
		bool playing;

		public AudioClip clip
		{
			get { return current; }
			set { current = value; }
		}

		/// <summary>
		/// Stays true from Play until Stop or until the clip is cleared, because nothing plays out;
		/// in Unity a clip that does not loop stops reporting isPlaying when it ends.
		/// </summary>
		public bool isPlaying { get { return playing && current != null; } }

		public bool loop { get; set; }

		public bool mute { get; set; }

		// Nothing sounds here: the player prints which clip starts and whether it is muted.
		public void Play()
		{
			playing = true;
			Console.WriteLine("AudioSource: play " + (current != null ? current.name : "nothing") + (mute ? " (muted)" : ""));
		}

		public void Stop()
		{
			playing = false;
		}

		public void PlayOneShot(AudioClip shot)
		{
		}
	}

	public class GUITexture : Behaviour
	{
		public Texture texture { get; set; }

		public Rect pixelInset { get; set; }
	}
}
