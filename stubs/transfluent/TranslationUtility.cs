// Stand-in for the transfluent translation plug-in: looks a key up in the current language's table.
using System.Collections.Generic;

namespace transfluent
{
	public static class TranslationUtility
	{
		/// <summary>The current language's texts by key; empty until a language is set.</summary>
		public static Dictionary<string, string> table = new Dictionary<string, string>();

		/// <summary>The key itself where the table has no text for it.</summary>
		public static string get(string key)
		{
			string text;
			return key != null && table.TryGetValue(key, out text) ? text : key;
		}
	}
}
