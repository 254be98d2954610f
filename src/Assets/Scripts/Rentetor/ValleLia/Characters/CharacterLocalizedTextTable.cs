/*
 * Text table keyed by the CharacterSheet entries of a CharacterList.
 */
using Rentetor.Tools.Tables;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterLocalizedTextTable", menuName = "ValleLia/Characters/CharacterLocalizedTextTable")]
	public class CharacterLocalizedTextTable : ListValueTextTable<CharacterSheet, CharacterList>
	{
	}
}
