// Stand-in for the studio toolkit's root namespace: the base of its data assets and the Unity-null-aware extensions.
using System.Collections.Generic;
using Rentetor.Tools;
using Rentetor.Tools.References;
using UnityEngine;
using UnityEngine.UI;

namespace Rentetor
{
	public class RentetorScriptableObject : ScriptableObject
	{
		/// <summary> The stable, never localized name designers see. </summary>
		public string EditorName => name;
	}

	public static class RentetorExtensions
	{
		/// <summary> True for a C# null and for a destroyed UnityEngine.Object. </summary>
		public static bool IsNull<T>(this T o) where T : class => o is Object unityObject ? !unityObject : o is null;
		public static bool IsNotNull<T>(this T o) where T : class => !o.IsNull();
		public static T Safe<T>(this T o) where T : Object => o ? o : null;

		public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);

		public static bool IsNullOrEmpty<T>(this IEnumerable<T> e)
		{
			if (e == null) return true;
			using var enumerator = e.GetEnumerator();
			return !enumerator.MoveNext();
		}

		public static void AddRangeNotNullNoDuplicate<T>(this ICollection<T> target, IEnumerable<T> source)
		{
			if (source == null) return;
			foreach (var item in source) target.AddNotNullNoDuplicate(item);
		}

		public static T SafeGetObject<T>(this Reference<T> reference) => reference ? reference.Object : default;

		public static void SafeSetObject<T>(this Reference<T> reference, T obj)
		{
			if (reference) reference.SetObject(obj);
		}

		public static void SafeSetSprite(this Image image, Sprite sprite)
		{
			if (image) image.sprite = sprite;
		}

		public static T SafeGetWithDefault<T>(this IList<T> list, int index) => list.SafeGet(index);

		/// <summary> The value in [0, modulo), also for negative values; 0 when modulo is not positive. </summary>
		public static int PositiveModulo(this int value, int modulo) => modulo <= 0 ? 0 : (value % modulo + modulo) % modulo;

		/// <summary> Makes the target an ordered copy of the source. </summary>
		public static void Synchronize<T>(this List<T> target, IEnumerable<T> source)
		{
			target.Clear();
			if (source != null) target.AddRange(source);
		}
	}
}

namespace Rentetor.Extensions.StringExt
{
	public static class StringExtensions
	{
		public static string RemoveWhiteSpace(this string s) => s == null ? null : string.Concat(s.Split(default(char[]), System.StringSplitOptions.RemoveEmptyEntries));

		public static bool CompareIgnoreCase(this string a, string b) => string.Equals(a, b, System.StringComparison.OrdinalIgnoreCase);

		/// <summary> True when every pattern letter appears in order, ignoring case; the score is higher for a closer match. </summary>
		public static bool FuzzyMatch(this string stringToSearch, string pattern, out int outScore)
		{
			stringToSearch = stringToSearch?.ToLowerInvariant() ?? string.Empty;
			pattern = pattern?.ToLowerInvariant() ?? string.Empty;
			outScore = FuzzySharp.Fuzz.Ratio(stringToSearch, pattern);
			int matched = 0;
			foreach (char c in stringToSearch)
			{
				if (matched < pattern.Length && c == pattern[matched]) matched++;
			}
			return matched == pattern.Length;
		}
	}
}
