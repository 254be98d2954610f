/*
 * Holds base characteristic values in a serialized pair dictionary keyed by Characteristic; Get
 * looks one up and, when a Modifiers set is given, passes the value through it.
 */
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characteristics
{
	/// <summary> The base value of each characteristic it lists. </summary>
	[CreateAssetMenu(fileName = "Stats", menuName = "ValleLia/Characteristics/Stats")]
	public class Stats : RentetorScriptableObject
	{
		[System.Serializable] private class StatValue : Pair<Characteristic, int> { }

		[System.Serializable] private class SerializedStatsDictionary : SerializedDictionary<Characteristic, int, StatValue> { }

		[SerializeField] private SerializedStatsDictionary _values;

		public bool ContainsKey(Characteristic characteristic) => _values.TryGetValue(characteristic, out _);

		public int Get(Characteristic characteristic, Modifiers modifiers)
		{
			_values.TryGetValue(characteristic, out int value);
			// With null modifiers the base value comes back unchanged; Health 10 with a +2 Health
			// entry gives 12.
			return modifiers?.Apply(characteristic, value) ?? value;
		}
	}
}
