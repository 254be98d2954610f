/*
 * Selectable UI for a character sheet, driven by a character reference and its sheet elements.
 */
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
	[AddComponentMenu("ValleLia/Characters/UI/" + nameof(CharacterSheetUI))]
	public class CharacterSheetUI : SelectableUI<CharacterSheet, CharacterReference, CharacterSheetUiElement> { }
}
