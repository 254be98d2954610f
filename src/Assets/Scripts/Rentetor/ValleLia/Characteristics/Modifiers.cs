/*
 * A serializable list of characteristic and amount pairs; Apply adds every amount aimed at one
 * characteristic onto a given value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.ValleLia.Characteristics
{
	[System.Serializable]
	public class Modifier
	{
		public Characteristic characteristic;
		public int amount;
	}

	/// <summary> The stat modifiers granted by an ability. </summary>
	[System.Serializable]
	public class Modifiers
	{
		[SerializeField] private List<Modifier> _entries;

		public IReadOnlyList<Modifier> Entries => _entries;

		public int Apply(Characteristic characteristic, int value)
		{
			foreach (var modifier in _entries)
			{
				// Entries for the same characteristic stack: base 5 with +2 and -1 gives 6.
				if (modifier.characteristic == characteristic) value += modifier.amount;
			}
			return value;
		}
	}
}
