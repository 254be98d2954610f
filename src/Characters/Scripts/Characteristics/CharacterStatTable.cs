/*
 * Declares a saveable integer stat table asset keyed by character sheet. It also declares a
 * serializable localized text source that ties character sheets to the character localized text
 * table.
 */
using Rentetor.Characteristics;
using Rentetor.Tools.Localization;
using Rentetor.Tools.Stats;
using Rentetor.Tools.Unsealer;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterStatTable", menuName = "ValleLia/Characters/CharacterStatTable")]
	public class CharacterStatTable : SaveableIntStatTableAsset<CharacterSheet> { }
	
	namespace Localization
	{
		[System.Serializable]
		public class CharacterSheetSource : Tools.TextTableSource<CharacterSheet, CharacterLocalizedTextTable>
		{
			
		}
	}
}
