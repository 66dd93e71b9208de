// Stand-in for the Unity engine: immediate-mode GUI types (GUIContent, GUIStyle, GUIStyleState,
// RectOffset, GUI, GUILayout). Nothing is drawn; the iGUI stand-in prints the screen as text, with
// the GUILayout items each object drew.
using System;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text;

		public GUIContent(string text)
		{
			this.text = text;
		}
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	/// <summary>A reference type, as in Unity: members are set through copies of the reference.</summary>
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
		public RectOffset border = new RectOffset();
		public RectOffset padding = new RectOffset();
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public TextClipping clipping;
		public Vector2 contentOffset;
		public float fixedWidth;
		public float fixedHeight;

		public GUIStyle()
		{
		}

		/// <summary>A copy with its own states and offsets.</summary>
		public GUIStyle(GUIStyle other)
		{
			normal = Copy(other.normal);
			hover = Copy(other.hover);
			active = Copy(other.active);
			focused = Copy(other.focused);
			border = Copy(other.border);
			padding = Copy(other.padding);
			font = other.font;
			fontSize = other.fontSize;
			alignment = other.alignment;
			clipping = other.clipping;
			contentOffset = other.contentOffset;
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
		}

		static GUIStyleState Copy(GUIStyleState s)
		{
			return new GUIStyleState { background = s.background, textColor = s.textColor };
		}

		static RectOffset Copy(RectOffset o)
		{
			return new RectOffset { left = o.left, right = o.right, top = o.top, bottom = o.bottom };
		}

		/// <summary>
		/// Estimated height of the text wrapped to the width: Latin characters about 0.55 of the font
		/// size wide, wide (CJK/Hangul) characters one font size, lines 1.2 font sizes high, plus padding.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			float size = fontSize > 0 ? fontSize : 14;
			float room = Math.Max(size, width - padding.left - padding.right);
			int lines = 0;
			string text = content != null && content.text != null ? content.text : "";
			foreach (string paragraph in text.Replace("\r", "").Split('\n'))
			{
				lines++;
				float used = 0;
				foreach (char c in paragraph)
				{
					float w = c >= 0x1100 ? size : size * 0.55f;
					if (used + w > room && used > 0)
					{
						lines++;
						used = 0;
					}
					used += w;
				}
			}
			return lines * size * 1.2f + padding.top + padding.bottom;
		}
	}

	public static class GUI
	{
		public static void Box(Rect position, GUIContent content, GUIStyle style)
		{
		}
	}

	/// <summary>Items are listed in the order drawn (EngineHost.Drawn); rows only group them on a screen.</summary>
	public static class GUILayout
	{
		public static void Label(string text)
		{
			Engine.Draw("Label", text);
		}

		public static void BeginHorizontal()
		{
		}

		/// <summary>True once, on the OnGUI after a tap on it (EngineHost.Click).</summary>
		public static bool Button(string text)
		{
			Engine.Draw("Button", text);
			if (Engine.click != text)
				return false;
			Engine.click = null;
			return true;
		}

		public static void EndHorizontal()
		{
		}
	}
}
