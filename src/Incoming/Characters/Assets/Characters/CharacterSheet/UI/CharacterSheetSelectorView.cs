/*
 * Turns a character sheet element into a selectable entry. Clicking the button registers the
 * element's current sheet in a shared CharacterReference, or removes it from that reference. When
 * the reference changes, the element's selected flag is recomputed and written to a bool target.
 * Both listeners are added and removed together in AdditionnalRegister, using cached delegates so
 * removal matches what was added.
 */
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    /// <summary>
    /// View listening to character reference, this will appear as a selected by clicking a GUI Submit button event
    /// </summary>
    internal class CharacterSheetSelectorView : CharacterSheetUiElement
    {
        [SerializeField]
        private CharacterReference _selectedReference;

        [SerializeField]
        private LButton _button;

        [SerializeField]
        private bool _deselectOnReClick;

        [SerializeField]
        private BoolTarget _isSelected;

        #region CALLBACKS

        private System.Action _onSubmitCallback;
        private System.Action OnSubmitCallback => _onSubmitCallback ??= OnSubmit;

        private System.Action _onSelectedChangeCallback;
        private System.Action OnSelectedChangeCallback => _onSelectedChangeCallback ??= OnSelectedChange;

        #endregion

        protected override void AdditionnalRegister(bool register)
        {
            base.AdditionnalRegister(register);
            _button.Listen(OnSubmitCallback, register);

            // Listening to the shared reference keeps the flag correct when another element
            // changes the selection.
            _selectedReference.Register(this, OnSelectedChangeCallback, register);
        }

        protected override void SetUp(CharacterSheet sheet)
        {
            var selfSelected = IsSelected(sheet);

            _isSelected.SafeSetValue(selfSelected);
        }

        private bool IsSelected(CharacterSheet sheet)
        {
            var selected = _selectedReference.SafeGetObject();
            // The null check means a null sheet never counts as selected, even when nothing is
            // selected.
            return selected != null && selected == sheet;
        }

        /// <summary>
        /// The sheet is removed only when it is already selected and _deselectOnReClick is set. In
        /// every other case it is registered, so clicking the selected entry again with the option
        /// off just registers it again.
        /// </summary>
        private void OnSubmit()
        {
            bool registerSelected = !IsSelected(Current) || !_deselectOnReClick;
            _selectedReference.RegisterObject(Current, registerSelected);
        }

        private void OnSelectedChange()
        {
            SetUp(Current);
        }
    }
}
