// Stand-in for the studio toolkit's stats and audio pieces (Rentetor.Tools.Stats, .Audio): they keep and report state, with no sound played.
using System;
using System.Collections.Generic;
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.Tools.Stats
{
	public class Statistic : ScriptableObject { }

	public class StatisticUI : SelectableUI<Statistic, Reference<Statistic>, SelectableUiElement<Statistic>> { }

	/// <summary> Int stat values per key, set at run time and reported to the listeners. </summary>
	public class SaveableIntStatTableAsset<TKey> : ScriptableObject
	{
		[Serializable]
		public class Entry
		{
			public TKey key;
			public Statistic statistic;
			public int value;
		}

		[SerializeField] private List<Entry> _entries;

		private Action _onUpdate;

		public bool TryGetStat(TKey key, Statistic stat, out int value)
		{
			var entry = Find(key, stat);
			value = entry?.value ?? 0;
			return entry != null;
		}

		public void SetStat(TKey key, Statistic stat, int value)
		{
			var entry = Find(key, stat);
			if (entry == null) _entries.Add(entry = new Entry { key = key, statistic = stat });
			entry.value = value;
			_onUpdate?.Invoke();
		}

		public void RegisterUpdateCallback(Action callback, bool toggle)
		{
			if (toggle) _onUpdate += callback;
			else _onUpdate -= callback;
		}

		private Entry Find(TKey key, Statistic stat) =>
			_entries.Find(entry => EqualityComparer<TKey>.Default.Equals(entry.key, key) && entry.statistic == stat);
	}
}

namespace Rentetor.Tools.Audio
{
	public class AudioEvent : ScriptableObject { }

	/// <summary> Plays audio events; the stand-in keeps the last one played. </summary>
	public class AudioPlayer : MonoBehaviour
	{
		public AudioEvent LastPlayed { get; private set; }

		public void Play(AudioEvent audioEvent)
		{
			if (audioEvent) LastPlayed = audioEvent;
		}
	}

	public abstract class AudioEventProvider : MonoBehaviour
	{
		public abstract bool TryGetEvent(out AudioEvent audioEvent);
		public abstract void FillAllEvents(List<AudioEvent> audioEvents);
	}
}
