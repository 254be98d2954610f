// Stand-in for the studio toolkit's Rentetor.Tools: pools, serialized pairs and dictionaries, the animation tick and the collection extensions.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools
{
	public interface IPoolable
	{
		void Prepare();
	}

	public static class StaticPooler<T> where T : class, IPoolable, new()
	{
		public static T Get()
		{
			var instance = new T();
			instance.Prepare();
			return instance;
		}
	}

	/// <summary> A collection lent from a pool; Dispose clears it and gives it back. </summary>
	public abstract class PoolableCollection<TSelf, TCollection> : IDisposable where TSelf : PoolableCollection<TSelf, TCollection>, new() where TCollection : new()
	{
		private static readonly Stack<TSelf> Free = new();
		private bool _free;

		protected TCollection Collection { get; } = new();

		public static TSelf Pool()
		{
			var pooled = Free.Count > 0 ? Free.Pop() : new TSelf();
			pooled._free = false;
			return pooled;
		}

		protected abstract void Clear();

		public void Dispose()
		{
			if (_free) return;
			_free = true;
			Clear();
			Free.Push((TSelf)this);
		}
	}

	public sealed class PoolableList<T> : PoolableCollection<PoolableList<T>, List<T>>
	{
		public List<T> List => Collection;

		public static PoolableList<T> Pool(out List<T> list)
		{
			var pooled = Pool();
			list = pooled.List;
			return pooled;
		}

		protected override void Clear() => List.Clear();
	}

	public sealed class PoolableDictionary<TKey, TValue> : PoolableCollection<PoolableDictionary<TKey, TValue>, Dictionary<TKey, TValue>>
	{
		public Dictionary<TKey, TValue> Dictionary => Collection;

		public static PoolableDictionary<TKey, TValue> Pool(out Dictionary<TKey, TValue> dictionary)
		{
			var pooled = Pool();
			dictionary = pooled.Dictionary;
			return pooled;
		}

		protected override void Clear() => Dictionary.Clear();
	}

	public static class PoolableExtensions
	{
		/// <summary> A pooled copy of the source, which the caller may change. </summary>
		public static PoolableList<T> Pool<T>(this IEnumerable<T> source, out List<T> copy)
		{
			var pooled = PoolableList<T>.Pool(out copy);
			copy.AddRange(source);
			return pooled;
		}
	}

	[Serializable]
	public class Pair<TKey, TValue>
	{
		public TKey Key;
		public TValue Value;
	}

	/// <summary> A dictionary that Unity can serialize, as a list of pairs. </summary>
	[Serializable]
	public class SerializedDictionary<TKey, TValue, TPair> : IEnumerable<KeyValuePair<TKey, TValue>> where TPair : Pair<TKey, TValue>, new()
	{
		[SerializeField] private List<TPair> _pairs;

		public IEnumerable<TValue> Values
		{
			get
			{
				foreach (var pair in _pairs) yield return pair.Value;
			}
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			if (key != null && _pairs.TryGetValue(key, out value)) return true;
			value = default;
			return false;
		}

		public IEnumerable<TKey> GetKeysWithValue(TValue value)
		{
			foreach (var pair in _pairs)
			{
				if (EqualityComparer<TValue>.Default.Equals(pair.Value, value)) yield return pair.Key;
			}
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			foreach (var pair in _pairs) yield return new KeyValuePair<TKey, TValue>(pair.Key, pair.Value);
		}

		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public interface ILockableUpdateable
	{
		void CallUpdateCallback();
	}

	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Field | AttributeTargets.Property)]
	public sealed class LObsoleteAttribute : Attribute
	{
		public LObsoleteAttribute(string message) { }
	}

	public static class SafeEditorUtility
	{
		/// <summary> The names of the loaded assets of type T. </summary>
		public static IEnumerable<string> GetNames<T>() where T : UnityEngine.Object
		{
			foreach (var asset in UnityEngine.Object.Live.ToArray())
			{
				if (asset is T) yield return asset.name;
			}
		}
	}

	/// <summary> The animation clock: calls each registered callback once per animation frame as the host's frames pass. </summary>
	public static class Tick
	{
		public const float FrameDuration = 0.1f;

		private static readonly List<Action> Callbacks = new();
		private static TickRunner _runner;

		public static void Register(Action callback, bool toggle = true)
		{
			if (!toggle)
			{
				Callbacks.Remove(callback);
				return;
			}
			if (!Callbacks.Contains(callback)) Callbacks.Add(callback);
			if (!_runner) _runner = new GameObject(nameof(Tick)).AddComponent<TickRunner>();
		}

		private sealed class TickRunner : MonoBehaviour
		{
			private float _time;

			private void Update()
			{
				for (_time += Time.deltaTime; _time >= FrameDuration; _time -= FrameDuration)
				{
					foreach (var callback in Callbacks.ToArray())
					{
						if (Callbacks.Contains(callback)) callback();
					}
				}
			}
		}
	}

	public static class ToolsExtensions
	{
		public static T SafeGet<T>(this IList<T> list, int index) => list != null && index >= 0 && index < list.Count ? list[index] : default;
		public static int SafeCount<T>(this ICollection<T> collection) => collection?.Count ?? 0;
		public static bool IsNotNullOrEmpty(this string s) => !string.IsNullOrEmpty(s);
		public static bool IsNullOrWhitespace(this string s) => string.IsNullOrWhiteSpace(s);

		public static void TryCallUpdateCallbackOrDelay(this ILockableUpdateable updateable) => updateable.CallUpdateCallback();

		public static TValue SafeGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue = default) =>
			dictionary != null && key != null && dictionary.TryGetValue(key, out var value) ? value : defaultValue;

		public static bool TryGetValue<TKey, TValue>(this IEnumerable<Pair<TKey, TValue>> pairs, TKey key, out TValue value) => pairs.TryGetValue(key, out value, out _);

		public static bool TryGetValue<TKey, TValue>(this IEnumerable<Pair<TKey, TValue>> pairs, TKey key, out TValue value, out int index)
		{
			index = 0;
			foreach (var pair in pairs)
			{
				if (EqualityComparer<TKey>.Default.Equals(pair.Key, key))
				{
					value = pair.Value;
					return true;
				}
				index++;
			}
			value = default;
			index = -1;
			return false;
		}

		/// <summary> Adds the item unless it is null (Unity null included) or already there. </summary>
		public static bool AddNotNullNoDuplicate<T>(this ICollection<T> collection, T item)
		{
			if (((object)item).IsNull() || collection.Contains(item)) return false;
			collection.Add(item);
			return true;
		}

		public static bool ContainsAny<T>(this ICollection<T> collection, IEnumerable<T> other)
		{
			if (other == null) return false;
			foreach (var item in other)
			{
				if (collection.Contains(item)) return true;
			}
			return false;
		}

		public static void RemoveRange<T>(this List<T> list, IEnumerable<T> items)
		{
			if (items == null) return;
			foreach (var item in items) list.Remove(item);
		}

		/// <summary> Picks an item with a probability proportional to its weight; uniformly when no weight is positive. </summary>
		public static T Random<T>(this IList<T> list, Func<T, float> weight) => list.TryPickWeighted(weight, out var item, out _) ? item : default;

		public static bool TryRandom<T>(this IList<T> list, Func<T, int> weight, out T item, out int index) => list.TryPickWeighted(x => weight(x), out item, out index);

		public static bool TryRandomDictionary<T>(this IList<T> list, IDictionary<T, int> weights, out T item, out int index) =>
			list.TryPickWeighted(x => weights.SafeGetValue(x), out item, out index);

		public static T PopRandom<T>(this List<T> list)
		{
			if (list.Count == 0) return default;
			int index = UnityEngine.Random.Range(0, list.Count);
			var item = list[index];
			list.RemoveAt(index);
			return item;
		}

		private static bool TryPickWeighted<T>(this IList<T> list, Func<T, float> weight, out T item, out int index)
		{
			index = -1;
			if (list.IsNullOrEmpty())
			{
				item = default;
				return false;
			}
			float total = 0;
			foreach (var candidate in list) total += Math.Max(0, weight(candidate));
			if (total <= 0) index = UnityEngine.Random.Range(0, list.Count);
			float roll = UnityEngine.Random.Range(0f, total);
			for (int i = 0; i < list.Count && total > 0; i++)
			{
				float w = Math.Max(0, weight(list[i]));
				if (w <= 0) continue;
				index = i;
				if (roll < w) break;
				roll -= w;
			}
			item = list[index];
			return true;
		}

		/// <summary> False without a live renderer showing a sprite; the stand-in's rect carries no geometry. </summary>
		public static bool TryGetWorldRect(this SpriteRenderer renderer, out Rect rect)
		{
			rect = default;
			return renderer && renderer.sprite;
		}

		/// <summary> Keeps only the items in [start, start + count). </summary>
		public static void RemoveOutstideRange<T>(this List<T> list, int start, int count)
		{
			int end = Math.Clamp(start + count, 0, list.Count);
			list.RemoveRange(end, list.Count - end);
			list.RemoveRange(0, Math.Clamp(start, 0, list.Count));
		}

		public static T AddMissingComponent<T>(this GameObject go) where T : Component => go.GetComponent<T>() ?? go.AddComponent<T>();

		/// <summary> The stand-in's RectTransform has no anchors or offsets to reset. </summary>
		public static void ResetLocalRectWithParent(this RectTransform rect) { }

		public static void SafeSetGameobjectActive(this Component component, bool active)
		{
			if (component) component.gameObject.SetActive(active);
		}
	}
}

namespace Rentetor.Tools.Unsealer
{
	internal static class Namespace { }
}

namespace Rentetor.Characteristics
{
	internal static class Namespace { }
}
