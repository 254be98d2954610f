/*
 * Wraps a list of CharacterSheet as a serializable value reference backed by CharacterList.
 */
using System.Collections.Generic;
using Values;

namespace Rentetor.ValleLia.Characters
{
	[System.Serializable]
	public class CharacterListValueRef : ValueReference<List<CharacterSheet>, CharacterList>
	{
		public CharacterListValueRef(List<CharacterSheet> value) : base(value)
		{
		}
	}
}
