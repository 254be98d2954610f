// Stand-in for the studio toolkit's Rentetor.Tools.Tables: assets that map keys to values, assets or lists of them.
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.Tables.Generic
{
	public class AssetTable<TKey, TValue> : ScriptableObject
	{
		[SerializeField] private SerializedDictionary<TKey, TValue, Pair<TKey, TValue>> _entries;

		public TValue this[TKey key] => TryGetValue(key, out var value) ? value : default;

		public IEnumerable<TValue> Values => _entries.Values;

		public bool TryGetValue(TKey key, out TValue value) => _entries.TryGetValue(key, out value);
	}

	public class AtlasedSpriteReferenceTable<TKey> : AssetTable<TKey, UnityEngine.AddressableAssets.AssetReferenceAtlasedSprite> { }

	public class AssetListTable<TKey, TValue> : AssetTable<TKey, List<TValue>>
	{
		/// <summary> A pooled copy of the key's list, empty for a missing key. </summary>
		public PoolableList<TValue> Pool(TKey key, out List<TValue> values)
		{
			var pooled = PoolableList<TValue>.Pool(out values);
			if (TryGetValue(key, out var entries)) values.AddRange(entries);
			return pooled;
		}
	}
}

namespace Rentetor.Tools.Tables
{
	public interface IUniqueId { }

	/// <summary> Maps an id to a localized text, with a default text. </summary>
	public class IdTextTable : Generic.AssetTable<string, Localization.LocalizedStringHandler>
	{
		[SerializeField] private Localization.LocalizedStringHandler _fallBack;

		public bool TryGetFallBack(string id, out Localization.LocalizedStringHandler text)
		{
			text = _fallBack;
			return text?.GetLocalizedString(false) != null;
		}
	}

	/// <summary> A localized text per item of a list asset. </summary>
	public class ListValueTextTable<TItem, TList> : Generic.AssetTable<TItem, Localization.LocalizedStringHandler> where TList : Values.ListValue<TItem> { }
}

namespace Rentetor.Tools.GUI
{
	public class ColorTable<TKey> : Tables.Generic.AssetTable<TKey, Color> { }
}
