// Stand-in for I2 Localization (I2.Loc): a component that sets the text of the TMP_Text or Text on
// its GameObject from its term: the translation if there is one, else the term itself.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
		// Enabled components, re-localized when the language or the sources change.
		internal static readonly List<Localize> s_Enabled = new List<Localize>();

		static Localize()
		{
			Engine.OnReset += () => s_Enabled.Clear();
		}

		[SerializeField] private string mTerm = "";

		/// <summary>The term; setting it is SetTerm.</summary>
		public string Term { get { return mTerm; } set { SetTerm(value); } }

		/// <summary>Sets the term and updates the text now.</summary>
		public void SetTerm(string primary)
		{
			mTerm = primary ?? "";
			OnLocalize();
		}

		private void OnEnable()
		{
			if (!s_Enabled.Contains(this)) s_Enabled.Add(this);
			OnLocalize();
		}

		private void OnDisable() { s_Enabled.Remove(this); }

		/// <summary>Writes the term's translation (or the term) into the text on this GameObject.</summary>
		public void OnLocalize()
		{
			if (string.IsNullOrEmpty(mTerm)) return;
			string value = LocalizationManager.GetTranslation(mTerm) ?? mTerm;
			TMP_Text tmp = GetComponent<TMP_Text>();
			if (tmp != null) { tmp.text = value; return; }
			UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
			if (text != null) text.text = value;
		}
	}
}
