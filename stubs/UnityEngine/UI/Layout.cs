// Stand-in for UnityEngine.UI layout and canvas helpers: LayoutElement, layout groups, ContentSizeFitter, CanvasScaler, GraphicRaycaster, Mask.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class LayoutElement : UIBehaviour
	{
		public virtual bool ignoreLayout { get; set; }
		public virtual float minWidth { get; set; } = -1f;
		public virtual float minHeight { get; set; } = -1f;
		public virtual float preferredWidth { get; set; } = -1f;
		public virtual float preferredHeight { get; set; } = -1f;
		public virtual float flexibleWidth { get; set; } = -1f;
		public virtual float flexibleHeight { get; set; } = -1f;
		public virtual int layoutPriority { get; set; } = 1;
		protected LayoutElement() { }
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField] protected RectOffset m_Padding = new RectOffset();
		[SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;
		public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
		protected RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		/// <summary>
		/// All four are empty in the stub, so no layout group here sizes or places its children.
		/// Unity's groups compute child sizes and set child RectTransforms in these calls.
		/// </summary>
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing;
		public bool childForceExpandWidth = true;
		public bool childForceExpandHeight = true;
		public bool childControlWidth = true;
		public bool childControlHeight = true;
		public bool childScaleWidth;
		public bool childScaleHeight;
		public bool reverseArrangement;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected HorizontalLayoutGroup() { } }
	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { protected VerticalLayoutGroup() { } }

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		public Corner startCorner = Corner.UpperLeft;
		public Axis startAxis = Axis.Horizontal;
		public Vector2 cellSize = new Vector2(100f, 100f);
		public Vector2 spacing = Vector2.zero;
		public Constraint constraint = Constraint.Flexible;
		int m_ConstraintCount = 2;
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); } }
		protected GridLayoutGroup() { }
	}

	public class ContentSizeFitter : UIBehaviour
	{
		public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }
		public FitMode horizontalFit = FitMode.Unconstrained;
		public FitMode verticalFit = FitMode.Unconstrained;
		protected ContentSizeFitter() { }
		/// <summary>
		/// Both are empty, so this fitter never resizes its RectTransform. Unity's sets the size
		/// from the children's minimum or preferred sizes according to the fit modes.
		/// </summary>
		public virtual void SetLayoutHorizontal() { }
		public virtual void SetLayoutVertical() { }
	}

	public class Mask : UIBehaviour
	{
		[SerializeField] bool m_ShowMaskGraphic = true;
		protected Mask() { }
		public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }
		public Graphic graphic { get { return GetComponent<Graphic>(); } }
		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
		public virtual bool MaskEnabled() { return IsActive() && graphic != null; }
	}

	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
		public enum BlockingObjects { None = 0, TwoD = 1, ThreeD = 2, All = 3 }
		public bool ignoreReversedGraphics = true;
		public BlockingObjects blockingObjects = BlockingObjects.None;
		protected GraphicRaycaster() { }
	}

	// Sets its Canvas's scaleFactor each frame from the screen size, as Unity's scaler does.
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
		public enum Unit { Centimeters = 0, Millimeters = 1, Inches = 2, Points = 3, Picas = 4 }

		public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
		public float referencePixelsPerUnit = 100f;
		public float scaleFactor = 1f;
		public Vector2 referenceResolution = new Vector2(800f, 600f);
		public ScreenMatchMode screenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		public float matchWidthOrHeight;
		public Unit physicalUnit = Unit.Points;
		public float fallbackScreenDPI = 96f;
		public float defaultSpriteDPI = 96f;
		public float dynamicPixelsPerUnit = 1f;

		Canvas m_Canvas;

		protected CanvasScaler() { }

		protected override void OnEnable()
		{
			base.OnEnable();
			m_Canvas = GetComponent<Canvas>();
			Handle();
		}

		protected override void OnDisable()
		{
			SetScaleFactor(1f);
			base.OnDisable();
		}

		protected virtual void Update() { Handle(); }

		protected virtual void Handle()
		{
			if (m_Canvas == null || !m_Canvas.isRootCanvas) return;
			// A world-space canvas gets a fixed scale factor of 1 in this stub. Unity instead
			// applies dynamicPixelsPerUnit as the scale factor and sets the canvas's reference
			// pixels per unit.
			if (m_Canvas.renderMode == RenderMode.WorldSpace) { SetScaleFactor(1f); return; }
			switch (uiScaleMode)
			{
				case ScaleMode.ConstantPixelSize: HandleConstantPixelSize(); break;
				case ScaleMode.ScaleWithScreenSize: HandleScaleWithScreenSize(); break;
				case ScaleMode.ConstantPhysicalSize: HandleConstantPhysicalSize(); break;
			}
		}

		protected virtual void HandleConstantPixelSize()
		{
			SetScaleFactor(scaleFactor);
			m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
		}

		protected virtual void HandleScaleWithScreenSize()
		{
			float w = Screen.width, h = Screen.height, s;
			if (screenMatchMode == ScreenMatchMode.Expand) s = Mathf.Min(w / referenceResolution.x, h / referenceResolution.y);
			else if (screenMatchMode == ScreenMatchMode.Shrink) s = Mathf.Max(w / referenceResolution.x, h / referenceResolution.y);
			else
			{
				float lw = (float)Math.Log(w / referenceResolution.x, 2), lh = (float)Math.Log(h / referenceResolution.y, 2);
				s = (float)Math.Pow(2, Mathf.Lerp(lw, lh, matchWidthOrHeight));
			}
			SetScaleFactor(s);
			m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit;
		}

		protected virtual void HandleConstantPhysicalSize()
		{
			float dpi = Screen.dpi > 0f ? Screen.dpi : fallbackScreenDPI;
			float target = physicalUnit == Unit.Centimeters ? 2.54f : physicalUnit == Unit.Millimeters ? 25.4f : physicalUnit == Unit.Inches ? 1f : physicalUnit == Unit.Points ? 72f : 6f;
			SetScaleFactor(dpi / target);
			m_Canvas.referencePixelsPerUnit = referencePixelsPerUnit * target / defaultSpriteDPI;
		}

		protected void SetScaleFactor(float factor)
		{
			if (m_Canvas != null) m_Canvas.scaleFactor = factor;
		}
	}
}
