// Stand-in for UnityEngine.UI graphics: Graphic (colour, material, cross-fades over time), MaskableGraphic, Image, RawImage, Text.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultUI;

		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;
		CanvasRenderer m_CanvasRenderer;

		bool m_Tweening;
		Color m_TweenFrom, m_TweenTo;
		float m_TweenDuration, m_TweenElapsed;
		bool m_TweenUnscaled, m_TweenAlpha, m_TweenRGB;

		protected Graphic() { }

		public static Material defaultGraphicMaterial
		{
			get
			{
				if (s_DefaultUI == null) s_DefaultUI = new Material(Shader.Find("UI/Default"));
				return s_DefaultUI;
			}
		}

		public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public int depth { get { return canvasRenderer.absoluteDepth; } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (m_CanvasRenderer == null)
				{
					m_CanvasRenderer = GetComponent<CanvasRenderer>();
					if (m_CanvasRenderer == null) m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				}
				return m_CanvasRenderer;
			}
		}

		public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { m_Material = value; SetMaterialDirty(); } }
		public virtual Material materialForRendering { get { return material; } }
		public virtual Texture mainTexture { get { return Texture2D.whiteTexture; } }

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		/// <summary>
		/// These three are empty in the stub, so marking a graphic dirty triggers no rebuild.
		/// Unity's versions register the graphic for a layout, mesh or material rebuild before the
		/// canvas is next drawn.
		/// </summary>
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }

		protected override void OnDisable()
		{
			m_Tweening = false;
			base.OnDisable();
		}

		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
		}

		// As Unity: fades the CanvasRenderer's colour (which tints Graphic.color when drawn), not Graphic.color itself.
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			if (!useRGB && !useAlpha) return;
			Color current = canvasRenderer.GetColor();
			m_Tweening = false;
			if (current.Equals(targetColor)) return;
			m_TweenFrom = current;
			m_TweenTo = targetColor;
			m_TweenDuration = duration;
			m_TweenElapsed = 0f;
			m_TweenUnscaled = ignoreTimeScale;
			m_TweenAlpha = useAlpha;
			m_TweenRGB = useRGB;
			if (duration <= 0f || !gameObject.activeInHierarchy) ApplyTween(1f);
			else m_Tweening = true;
		}

		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			CrossFadeColor(new Color(0f, 0f, 0f, alpha), duration, ignoreTimeScale, true, false);
		}

		void ApplyTween(float t)
		{
			Color c = Color.Lerp(m_TweenFrom, m_TweenTo, t);
			if (!m_TweenRGB) { c.r = m_TweenFrom.r; c.g = m_TweenFrom.g; c.b = m_TweenFrom.b; }
			if (!m_TweenAlpha) c.a = m_TweenFrom.a;
			canvasRenderer.SetColor(c);
		}

		internal override void OnEngineFrame()
		{
			base.OnEngineFrame();
			if (!m_Tweening) return;
			m_TweenElapsed += m_TweenUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			float t = Mathf.Clamp01(m_TweenElapsed / m_TweenDuration);
			ApplyTween(t);
			if (t >= 1f) m_Tweening = false;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		[Serializable]
		public class CullStateChangedEvent : UnityEvent<bool> { }

		[SerializeField] bool m_Maskable = true;
		[SerializeField] CullStateChangedEvent m_OnCullStateChanged = new CullStateChangedEvent();

		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
		public bool isMaskingGraphic { get { return GetComponent<Mask>() != null; } }
		public CullStateChangedEvent onCullStateChanged { get { return m_OnCullStateChanged; } set { m_OnCullStateChanged = value; } }
		public virtual void RecalculateClipping() { }
		public virtual void RecalculateMasking() { }
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
		public enum OriginHorizontal { Left = 0, Right = 1 }
		public enum OriginVertical { Bottom = 0, Top = 1 }
		public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
		public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
		public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

		[SerializeField] Sprite m_Sprite;
		Sprite m_OverrideSprite;
		[SerializeField] float m_FillAmount = 1f;
		public Type type = Type.Simple;
		public bool preserveAspect;
		public bool fillCenter = true;
		public FillMethod fillMethod = FillMethod.Radial360;
		public bool fillClockwise = true;
		public int fillOrigin;
		public bool useSpriteMesh;
		public float alphaHitTestMinimumThreshold;
		public float pixelsPerUnitMultiplier = 1f;

		protected Image() { }

		public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
		public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
		/// <summary>
		/// Always false here, whereas Unity returns true when the active sprite has a non-zero
		/// border.
		/// </summary>
		public bool hasBorder { get { return false; } }

		public override Texture mainTexture
		{
			get
			{
				Sprite s = overrideSprite;
				if (s != null && s.texture != null) return s.texture;
				return material != null && material.mainTexture != null ? material.mainTexture : Texture2D.whiteTexture;
			}
		}

		/// <summary>
		/// Divides the sprite's pixel size by the multiplier only. Unity divides by the sprite's
		/// pixels per unit relative to the canvas's reference pixels per unit, so sizes can differ
		/// from Unity's.
		/// </summary>
		public float preferredWidth { get { Sprite s = overrideSprite; return s == null ? 0f : s.rect.width / pixelsPerUnitMultiplier; } }
		public float preferredHeight { get { Sprite s = overrideSprite; return s == null ? 0f : s.rect.height / pixelsPerUnitMultiplier; } }

		public override void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (overrideSprite == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
			SetAllDirty();
		}
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField] Texture m_Texture;
		[SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		protected RawImage() { }

		public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetAllDirty(); } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; SetVerticesDirty(); } }

		public override Texture mainTexture
		{
			get
			{
				if (m_Texture != null) return m_Texture;
				return material != null && material.mainTexture != null ? material.mainTexture : Texture2D.whiteTexture;
			}
		}

		public override void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (m_Texture == null || rt == null) return;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = String.Empty;
		public Font font;
		public int fontSize = 14;
		public FontStyle fontStyle = FontStyle.Normal;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public bool alignByGeometry;
		public bool resizeTextForBestFit;
		public int resizeTextMinSize = 10;
		public int resizeTextMaxSize = 40;

		protected Text() { }

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? String.Empty;
				if (m_Text == v) return;
				m_Text = v;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}

		public override Texture mainTexture
		{
			get { return font != null && font.material != null && font.material.mainTexture != null ? font.material.mainTexture : base.mainTexture; }
		}
	}
}
