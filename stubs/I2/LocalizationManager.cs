// Stand-in for I2 Localization (I2.Loc): the current language and term look-up in the sources the host
// loads with AddSource. With no source loaded a term has no translation and the term itself is shown.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private const string DefaultLanguage = "English";

		// Each source: language name -> (term -> translation).
		private static readonly List<Dictionary<string, Dictionary<string, string>>> s_Sources =
			new List<Dictionary<string, Dictionary<string, string>>>();
		private static string s_CurrentLanguage = DefaultLanguage;

		static LocalizationManager()
		{
			Engine.OnReset += () =>
			{
				s_Sources.Clear();
				s_CurrentLanguage = DefaultLanguage;
			};
		}

		/// <summary>The language terms are translated to; setting it re-localizes the enabled Localize components.</summary>
		public static string CurrentLanguage
		{
			get { return s_CurrentLanguage; }
			set
			{
				if (string.IsNullOrEmpty(value) || value == s_CurrentLanguage) return;
				s_CurrentLanguage = value;
				LocalizeAll();
			}
		}

		/// <summary>For the host: adds a source, language name -> (term -> translation), and re-localizes.</summary>
		public static void AddSource(Dictionary<string, Dictionary<string, string>> languages)
		{
			if (languages == null) return;
			s_Sources.Add(languages);
			LocalizeAll();
		}

		/// <summary>The term's translation in the current (or override) language; the term itself if no source has one.
		/// The RTL and parameter options have nothing to do here.</summary>
		public static string GetTranslation(string Term, bool FixForRTL = true, int maxLineLengthForRTL = 0,
			bool ignoreRTLnumbers = true, bool applyParameters = false, GameObject localParametersRoot = null,
			string overrideLanguage = null, bool allowLocalizedParameters = true)
		{
			if (string.IsNullOrEmpty(Term)) return null;
			string language = string.IsNullOrEmpty(overrideLanguage) ? s_CurrentLanguage : overrideLanguage;
			foreach (var source in s_Sources)
			{
				Dictionary<string, string> terms;
				string translation;
				if (source.TryGetValue(language, out terms) && terms != null &&
					terms.TryGetValue(Term, out translation) && !string.IsNullOrEmpty(translation))
					return translation;
			}
			return Term;
		}

		private static void LocalizeAll()
		{
			foreach (Localize l in Localize.s_Enabled.ToArray())
				if (l != null) l.OnLocalize();
		}
	}
}
