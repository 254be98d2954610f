/*
 * Sets a bool target to whether the shown character sheet is one of a configured list of sheets.
 */
using System.Collections.Generic;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    class CharacterSheetIsSheetView : CharacterSheetUiElement
    {
        [SerializeField] List<CharacterSheet> _sheets;
        [SerializeField] BoolTarget _target;

        protected override void SetUp(CharacterSheet sheet)
        {
            _target.SafeSetValue(_sheets.Contains(sheet));
        }
    }
}
