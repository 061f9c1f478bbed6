using System.Collections.Generic;

namespace Torrimex.Toolkit.LanguageTranslation {
	/// <summary>The texts shown to the user, by key; an unknown key returns the key.</summary>
	public static class LT {
		public static string Get(string key) {
			string text;
			return _Texts.TryGetValue(key, out text) ? text : key;
		}

		static readonly Dictionary<string, string> _Texts = new Dictionary<string, string> {
			{ "_PrefixWaypoint", "Waypoint" }
		};
	}
}
