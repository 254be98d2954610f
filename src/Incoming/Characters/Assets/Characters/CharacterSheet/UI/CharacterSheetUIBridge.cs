/*
 * Declares the bridge linking character sheets, their reference and their UI elements and views.
 */
using Rentetor.Tools.GUI;

namespace Rentetor.ValleLia.Characters.UI
{
    internal class CharacterSheetUIBridge : SelectableUIBride<CharacterSheet, CharacterReference, CharacterSheetUiElement, CharacterSheetUI> { }
}
