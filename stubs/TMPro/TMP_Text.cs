// Stand-in for TextMesh Pro's TMP_Text, TextMeshProUGUI (UI text) and TextMeshPro (3D text): text, font size and colour held on a MaskableGraphic.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected float m_fontSize = 36f;

		public virtual string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}

		public float fontSize
		{
			get { return m_fontSize; }
			set { m_fontSize = value; }
		}

		public void SetText(string text)
		{
			this.text = text;
		}
	}

	public class TextMeshProUGUI : TMP_Text
	{
	}

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMeshPro : TMP_Text
	{
		Renderer m_renderer;

		public Renderer renderer
		{
			get
			{
				if (m_renderer == null) m_renderer = GetComponent<Renderer>();
				if (m_renderer == null) m_renderer = gameObject.AddComponent<MeshRenderer>();
				return m_renderer;
			}
		}
	}
}
