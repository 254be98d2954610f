/*
 * Asset that holds a selected CharacterSheet for other objects to share.
 */
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterReference", menuName = "ValleLia/Characters/CharacterReference")]
	public class CharacterReference : Reference<CharacterSheet>
	{
	}
}
