/*
 * UI controller item that pairs a character sheet with its reference, elements and sheet view.
 */
using Rentetor.Tools;
using Rentetor.Tools.GUI;

namespace Rentetor.ValleLia.Characters.UI
{
	[UnityEngine.AddComponentMenu("ValleLia/Characters/UI/" + nameof(CharacterUIController))]
	public class CharacterUIController : UIControllerItem<CharacterSheet, CharacterReference, CharacterSheetUiElement, CharacterSheetUI> { }
}
