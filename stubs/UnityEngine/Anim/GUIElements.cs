// Stand-in for UnityEngine.GUIElement, GUITexture, GUIText and TextMesh: state holders (nothing is drawn); screen rects from viewport position, scale and insets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
	public enum TextAlignment { Left = 0, Center = 1, Right = 2 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public class GUIElement : Behaviour
	{
		/// <summary>
		/// The camera argument is ignored. The base rect is a zero-size point at the viewport
		/// position scaled to screen pixels.
		/// </summary>
		public virtual Rect GetScreenRect(Camera camera = null)
		{
			Vector3 p = transform == null ? Vector3.zero : transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0f, 0f);
		}

		public bool HitTest(Vector3 screenPosition, Camera camera = null) { return enabled && GetScreenRect(camera).Contains(new Vector2(screenPosition.x, screenPosition.y)); }
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture;
		public Rect pixelInset;

		public override Rect GetScreenRect(Camera camera = null)
		{
			Vector3 p = transform == null ? Vector3.zero : transform.position;
			Vector3 s = transform == null ? Vector3.zero : transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}

	public sealed class GUIText : GUIElement
	{
		public string text = "";
		public Font font;
		public Material material;
		public Color color = Color.white;
		public Vector2 pixelOffset { get; set; }
		public int fontSize;
		public FontStyle fontStyle;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public bool richText = true;

		public override Rect GetScreenRect(Camera camera = null)
		{
			Rect r = base.GetScreenRect(camera);
			string[] lines = (text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			float size = fontSize > 0 ? fontSize : 16f;
			// Text is not measured: each character counts as half the font size wide (16 when
			// unset), and each line counts as the size times the line spacing.
			return new Rect(r.x + pixelOffset.x, r.y + pixelOffset.y - lines.Length * size * lineSpacing, longest * size * 0.5f, lines.Length * size * lineSpacing);
		}
	}

	public sealed class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public float offsetZ;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public bool richText = true;
		public Color color = Color.white;
	}
}
