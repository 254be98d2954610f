/*
 * Table of atlased sprite references keyed by CharacterSheet.
 */
using Rentetor.Tools.Tables.Generic;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterSpriteTable", menuName = "ValleLia/Characters/CharacterSpriteTable")]
	public class CharacterSpriteTable : AtlasedSpriteReferenceTable<CharacterSheet>
	{
	}
}
