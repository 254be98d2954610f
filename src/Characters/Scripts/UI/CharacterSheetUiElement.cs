/*
 * Abstract base for UI elements that display one selectable character sheet.
 */
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    [AddComponentMenu("ValleLia/Characters/UI/" + nameof(CharacterSheetUI))]
    public abstract class CharacterSheetUiElement : SelectableUiElement<CharacterSheet> { }
}
