// Stand-in for TextMesh Pro (TMPro): text components that keep their text, colour and font size and
// hand them back; nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";
		[SerializeField] protected float m_fontSize = 36f;

		public virtual string text { get { return m_text; } set { m_text = value ?? ""; } }

		public void SetText(string sourceText) { text = sourceText; }

		/// <summary>The colour's alpha.</summary>
		public float alpha
		{
			get { return color.a; }
			set { Color c = color; c.a = value; color = c; }
		}

		public float fontSize { get { return m_fontSize; } set { m_fontSize = value; } }
	}

	/// <summary>TextMesh Pro text on a UI canvas.</summary>
	public class TextMeshProUGUI : TMP_Text { }
}
