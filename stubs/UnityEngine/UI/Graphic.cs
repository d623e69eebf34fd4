// Stand-in for Unity UI (UnityEngine.UI): graphics keep what is set on them (colour, sprite, fill,
// text) and hand it back; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		/// <summary>The RectTransform of this GameObject.</summary>
		public RectTransform rectTransform
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				return rt != null ? rt : GetComponent<RectTransform>();
			}
		}
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		/// <summary>Amount filled, clamped to 0..1.</summary>
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

		/// <summary>Sizes the RectTransform to the sprite's size in pixels (nothing without a sprite).</summary>
		public void SetNativeSize()
		{
			RectTransform rt = rectTransform;
			if (m_Sprite == null || rt == null) return;
			Rect r = m_Sprite.rect;
			rt.anchorMax = rt.anchorMin;
			rt.sizeDelta = new Vector2(r.width, r.height);
		}
	}

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = "";
		[SerializeField] private Font m_Font;
		[SerializeField] private int m_FontSize = 14;
		[SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
		public Font font { get { return m_Font; } set { m_Font = value; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
	}
}
