// Stand-in for UnityEngine.GUI, GUILayout, GUIStyle, GUIContent and GUISkin: immediate-mode calls draw nothing, buttons are never pressed, controls return the value given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUIContent
	{
		public string text = "";
		public Texture image;
		public string tooltip = "";
		public static GUIContent none = new GUIContent("");

		public GUIContent() { }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
		public GUIContent(string text, string tooltip) { this.text = text; this.tooltip = tooltip; }
		public GUIContent(string text, Texture image, string tooltip) { this.text = text; this.image = image; this.tooltip = tooltip; }
		public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public string name = "";
		public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
		public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap, richText = true, stretchWidth = true, stretchHeight;
		public Vector2 contentOffset;
		public float fixedWidth, fixedHeight;
		/// <summary>
		/// Builds a new style on every read, where Unity hands back one shared instance, so changes
		/// made to it are not seen on the next read.
		/// </summary>
		public static GUIStyle none { get { return new GUIStyle(); } }

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			if (other == null) return;
			name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			wordWrap = other.wordWrap; richText = other.richText; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
			contentOffset = other.contentOffset; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight;
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active); focused = Copy(other.focused);
			onNormal = Copy(other.onNormal); onHover = Copy(other.onHover); onActive = Copy(other.onActive); onFocused = Copy(other.onFocused);
		}

		static GUIStyleState Copy(GUIStyleState s) { return new GUIStyleState { background = s.background, textColor = s.textColor }; }

		/// <summary>
		/// No font is measured here, unlike Unity. The height is the font size (13 when it is zero
		/// or less) times 1.2, so a size of 10 gives 12 and an unset size gives 15.6.
		/// </summary>
		public float lineHeight { get { return (fontSize > 0 ? fontSize : 13) * 1.2f; } }

		/// <summary>
		/// Unlike Unity, which measures glyphs and adds padding, the width is the longest line's
		/// character count times half the line height. The height is the line count times the line
		/// height, so "abcd" at the default size gives 4 × 15.6 × 0.5 = 31.2 by 15.6. A fixed width
		/// or height above zero replaces its axis.
		/// </summary>
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = (content == null ? "" : content.text ?? "").Split('\n');
			int longest = 0;
			foreach (string l in lines) longest = Math.Max(longest, l.Length);
			return new Vector2(fixedWidth > 0f ? fixedWidth : longest * lineHeight * 0.5f, fixedHeight > 0f ? fixedHeight : lines.Length * lineHeight);
		}

		/// <summary>
		/// Wrapping is estimated rather than laid out. With word wrap on and text wider than the
		/// width, the one-line height is multiplied by the number of width-sized pieces, so 31.2
		/// wide in 10 gives 4 × 15.6 = 62.4.
		/// </summary>
		public float CalcHeight(GUIContent content, float width)
		{
			Vector2 s = CalcSize(content);
			return wordWrap && width > 0f && s.x > width ? (float)Math.Ceiling(s.x / width) * s.y : s.y;
		}

		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	public sealed class GUISkin : ScriptableObject
	{
		public Font font;
		public GUIStyle box = new GUIStyle { name = "box" }, button = new GUIStyle { name = "button" }, toggle = new GUIStyle { name = "toggle" };
		public GUIStyle label = new GUIStyle { name = "label" }, textField = new GUIStyle { name = "textfield" }, textArea = new GUIStyle { name = "textarea" };
		public GUIStyle window = new GUIStyle { name = "window" }, scrollView = new GUIStyle { name = "scrollview" };
		public GUIStyle horizontalSlider = new GUIStyle { name = "horizontalslider" }, horizontalSliderThumb = new GUIStyle { name = "horizontalsliderthumb" };
		public GUIStyle verticalSlider = new GUIStyle { name = "verticalslider" }, verticalSliderThumb = new GUIStyle { name = "verticalsliderthumb" };
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle FindStyle(string styleName)
		{
			foreach (GUIStyle s in new[] { box, button, toggle, label, textField, textArea, window, scrollView, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb })
				if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			if (customStyles != null) foreach (GUIStyle s in customStyles) if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
			return null;
		}

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle s = FindStyle(styleName);
			if (s == null) { Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'"); s = GUIStyle.none; }
			return s;
		}
	}

	public class GUI
	{
		public delegate void WindowFunction(int id);

		static GUISkin s_Skin;
		public static Color color = Color.white;
		public static Color backgroundColor = Color.white;
		public static Color contentColor = Color.white;
		public static int depth;
		public static bool enabled = true;
		public static bool changed;
		public static string tooltip = "";
		public static Matrix4x4 matrix = Matrix4x4.identity;
		static string nextControl = "", focused = "";

		public static GUISkin skin
		{
			get { if (s_Skin == null) { s_Skin = ScriptableObject.CreateInstance<GUISkin>(); s_Skin.name = "GameSkin"; } return s_Skin; }
			set { s_Skin = value; }
		}

		public static void Label(Rect position, object content, GUIStyle style = null) { }
		public static void Box(Rect position, object content, GUIStyle style = null) { }
		/// <summary>
		/// Buttons never report a click here, unlike Unity, so code guarded by a button never runs.
		/// Toggles, fields and grids hand back the value passed in, and GUI.changed is left as it
		/// was.
		/// </summary>
		public static bool Button(Rect position, object content, GUIStyle style = null) { return false; }
		public static bool RepeatButton(Rect position, object content, GUIStyle style = null) { return false; }
		public static bool Toggle(Rect position, bool value, object content, GUIStyle style = null) { return value; }
		public static string TextField(Rect position, string text, GUIStyle style = null) { return text; }
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style = null) { return Clip(text, maxLength); }
		public static string TextArea(Rect position, string text, GUIStyle style = null) { return text; }
		public static string TextArea(Rect position, string text, int maxLength, GUIStyle style = null) { return Clip(text, maxLength); }
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength = 0, GUIStyle style = null) { return Clip(password, maxLength); }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider = null, GUIStyle thumb = null) { return Slide(value, leftValue, rightValue); }
		public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider = null, GUIStyle thumb = null) { return Slide(value, topValue, bottomValue); }
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue, GUIStyle style = null) { return value; }
		public static float VerticalScrollbar(Rect position, float value, float size, float topValue, float bottomValue, GUIStyle style = null) { return value; }
		public static int SelectionGrid(Rect position, int selected, object[] contents, int xCount, GUIStyle style = null) { return selected; }
		public static int Toolbar(Rect position, int selected, object[] contents, GUIStyle style = null) { return selected; }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0f) { }
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend = true) { }
		/// <summary>
		/// The window function runs at once, inside this call, and the rect comes back unchanged.
		/// In Unity, the function is called later in a separate window pass and the rect can come
		/// back dragged.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, object content, GUIStyle style = null) { if (func != null) func(id); return clientRect; }
		public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, object content, GUIStyle style = null) { return Window(id, clientRect, func, content, style); }
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static void BringWindowToFront(int windowID) { }
		public static void FocusWindow(int windowID) { }
		public static void UnfocusWindow() { }
		public static void BeginGroup(Rect position) { }
		public static void BeginGroup(Rect position, object content, GUIStyle style = null) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal = false, bool alwaysShowVertical = false) { return scrollPosition; }
		public static void EndScrollView(bool handleScrollWheel = true) { }
		/// <summary>
		/// Focus moves only through FocusControl here: clicks never take it, and the name set for
		/// the next control does not affect GetNameOfFocusedControl.
		/// </summary>
		public static void SetNextControlName(string name) { nextControl = name ?? ""; }
		public static string GetNameOfFocusedControl() { return focused; }
		public static void FocusControl(string name) { focused = name ?? ""; }

		static string Clip(string text, int maxLength) { return text != null && maxLength > 0 && text.Length > maxLength ? text.Substring(0, maxLength) : text; }
		static float Slide(float v, float a, float b) { return Math.Max(Math.Min(a, b), Math.Min(Math.Max(a, b), v)); }
	}

	public sealed class GUILayoutOption
	{
		internal readonly string type;
		internal readonly object value;
		internal GUILayoutOption(string type, object value) { this.type = type; this.value = value; }
	}

	public class GUILayout
	{
		public static void Label(object content, params GUILayoutOption[] options) { }
		public static void Label(object content, GUIStyle style, params GUILayoutOption[] options) { }
		public static void Box(object content, params GUILayoutOption[] options) { }
		public static void Box(object content, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(object content, params GUILayoutOption[] options) { return false; }
		public static bool Button(object content, GUIStyle style, params GUILayoutOption[] options) { return false; }
		public static bool RepeatButton(object content, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, object content, params GUILayoutOption[] options) { return value; }
		public static bool Toggle(bool value, object content, GUIStyle style, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextField(string text, int maxLength, params GUILayoutOption[] options) { return GUI.TextField(default(Rect), text, maxLength); }
		public static string TextField(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return text; }
		public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options) { return GUI.HorizontalSlider(default(Rect), value, leftValue, rightValue); }
		public static float VerticalSlider(float value, float topValue, float bottomValue, params GUILayoutOption[] options) { return GUI.VerticalSlider(default(Rect), value, topValue, bottomValue); }
		public static int SelectionGrid(int selected, object[] contents, int xCount, params GUILayoutOption[] options) { return selected; }
		public static int Toolbar(int selected, object[] contents, params GUILayoutOption[] options) { return selected; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void BeginArea(Rect screenRect, object content, GUIStyle style = null) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, GUIStyle style, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, object content, params GUILayoutOption[] options) { return GUI.Window(id, screenRect, func, content); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption("Width", width); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption("Height", height); }
		public static GUILayoutOption MinWidth(float minWidth) { return new GUILayoutOption("MinWidth", minWidth); }
		public static GUILayoutOption MaxWidth(float maxWidth) { return new GUILayoutOption("MaxWidth", maxWidth); }
		public static GUILayoutOption MinHeight(float minHeight) { return new GUILayoutOption("MinHeight", minHeight); }
		public static GUILayoutOption MaxHeight(float maxHeight) { return new GUILayoutOption("MaxHeight", maxHeight); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption("ExpandWidth", expand); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption("ExpandHeight", expand); }
	}
}
