// Stand-in for UnityEngine's UI-side engine types: Canvas, CanvasGroup, CanvasRenderer, Font, RenderMode (state holders), RectTransformUtility.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public float planeDistance = 100f;
		public bool pixelPerfect;
		public bool overrideSorting;
		public int sortingOrder;
		public int sortingLayerID;
		public string sortingLayerName = "Default";
		public int targetDisplay;
		public float referencePixelsPerUnit = 100f;
		float m_ScaleFactor = 1f;

		public float scaleFactor { get { return m_ScaleFactor; } set { if (value > 0f) m_ScaleFactor = value; } }

		public bool isRootCanvas
		{
			get
			{
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.enabled) return false;
				}
				return true;
			}
		}

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null && c.enabled) root = c;
				}
				return root;
			}
		}

		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		/// <summary>
		/// Empty here; Unity runs pending layout and graphic rebuilds for all canvases.
		/// </summary>
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		float m_Alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }

		internal static bool GroupsAllowInteraction(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}
	}

	public sealed class CanvasRenderer : Component
	{
		Color m_Color = Color.white;
		public bool cull;
		public bool hasMoved;
		public int absoluteDepth;

		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
		public void Clear() { }
	}

	public sealed class Font : Object
	{
		public Material material;
		public string[] fontNames = new string[0];
		public bool dynamic = true;
		public int fontSize = 16;
		public int lineHeight = 16;

		public Font() { }
		public Font(string name) { this.name = name; }

		public static Font CreateDynamicFontFromOSFont(string fontname, int size)
		{
			Font f = new Font(fontname);
			f.fontNames = new[] { fontname };
			f.fontSize = size;
			f.lineHeight = size;
			return f;
		}

		/// <summary>
		/// Any character counts as present for a dynamic font here; Unity checks the glyphs the
		/// font actually provides.
		/// </summary>
		public bool HasCharacter(char c) { return dynamic || c < 128; }
	}

	public static class RectTransformUtility
	{
		// A screen point is inside when, taken onto the rect's plane (straight for an overlay, along the camera's ray otherwise), it lies in the rect.
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector3 world = screenPoint;
			if (cam != null)
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				float enter;
				if (!new Plane(rect.rotation * Vector3.back, rect.position).Raycast(ray, out enter)) return false;
				world = ray.GetPoint(enter);
			}
			return rect.rect.Contains(rect.InverseTransformPoint(world));
		}
	}
}
