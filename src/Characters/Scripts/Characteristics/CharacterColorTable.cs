/*
 * Color table asset keyed by character sheet, with all behaviour inherited.
 */
using Rentetor.Tools.GUI;

namespace Rentetor.ValleLia.Characters
{
	[UnityEngine.CreateAssetMenu(fileName = "CharacterColorTable", menuName = "ValleLia/Characters/CharacterColorTable")]
	public class CharacterColorTable : ColorTable<CharacterSheet> { }
}
