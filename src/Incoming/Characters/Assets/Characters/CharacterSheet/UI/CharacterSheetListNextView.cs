/*
 * Sets up neighbour navigation for one character sheet. It finds the sheet's position in a
 * CharacterList, publishes that position to an int target, and gives the previous and next sheets
 * in the list to two other CharacterSheetUI views. When _cycle is set, positions wrap around the
 * ends of the list.
 */
using System.Collections.Generic;
using Rentetor.Tools;
using Rentetor.Tools.ValueTarget;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters.UI
{
    internal class CharacterSheetListNextView : CharacterSheetUiElement
    {
        [SerializeField]
        private CharacterList _list;

        [SerializeField]
        private IntTarget     _index;

        [SerializeField]
        private CharacterSheetUI _prev;

        [SerializeField]
        private CharacterSheetUI _next;

        [SerializeField]
        private bool             _cycle;

        protected override void SetUp(CharacterSheet sheet)
        {
            List<CharacterSheet> list = _list.SafeGetValue();
            // A null list or a sheet not in the list both give index -1.
            var                  index = list?.IndexOf(sheet) ?? -1;

            _index.SafeSetValue(index);

            SetNext(list, index, -1, _prev);
            SetNext(list, index, 1, _next);
        }

        /// <summary>
        /// Views that are not assigned are skipped. Otherwise the neighbour at index + offset is
        /// looked up and given to the view.
        /// </summary>
        private void SetNext(List<CharacterSheet> list, int index, int offset, CharacterSheetUI view)
        {
            if (view.IsNull())
            {
                return;
            }

            int next = index + offset;
            if (_cycle)
            {
                // Wraps the position into the list. For example, with 5 sheets, index 0 and offset
                // -1, next is -1 and becomes 4.
                next = next.PositiveModulo(list.SafeCount());
            }

            // Without cycling, next may fall outside the list, for example -1 before the first
            // sheet. The safe getter handles that case.
            var sheet = list.SafeGetWithDefault(next);
            view.SetInstance(sheet);
        }
    }
}
