/*
 * Turns a Modifiers set into text, one line per entry in list order, joined by the separator the
 * caller gives.
 */
using System.Collections.Generic;
using Rentetor.ValleLia.Characteristics;
using UnityEngine;

namespace Rentetor.ValleLia.Abilities.Descriptions
{
	public class ModifiersDescription
	{
		public ModifiersDescription(string description) { Description = description; }

		public string Description { get; }
	}

	/// <summary> Writes one line per modifier, such as "+2 Strength". </summary>
	[CreateAssetMenu(fileName = "ModifiersDescriptor", menuName = "ValleLia/Abilities/ModifiersDescriptor")]
	public class ModifiersDescriptor : RentetorScriptableObject
	{
		public ModifiersDescription GetDescription(Modifiers modifiers, string separator)
		{
			var lines = new List<string>(modifiers.Entries.Count);
			foreach (var modifier in modifiers.Entries)
			{
				// The +0;-0 format puts a plus sign on positive amounts and on zero, so 2 gives
				// +2, -1 gives -1 and 0 gives +0.
				lines.Add($"{modifier.amount:+0;-0} {modifier.characteristic.EditorName}");
			}
			return new ModifiersDescription(string.Join(separator, lines));
		}
	}
}
