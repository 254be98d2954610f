using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    /// <summary>
    /// Sets the character sheet as instance to another one
    /// </summary>
    internal class CharacterSheetProxyView : CharacterSheetUiElement
    {
        [SerializeField]
        private CharacterSheetUI _ui;

        protected override void SetUp(CharacterSheet sheet) { _ui.Safe()?.SetInstance(sheet); }
    }
}
