/*
 * Links a character sheet element to the popup system. While the element is hovered and has a
 * sheet, its RectTransform is registered in a shared RectTransformReference. When the popup
 * trigger fires, the current sheet is registered in, or removed from, a shared CharacterReference.
 * Both listeners are added or removed together in AdditionnalRegister.
 */
using Rentetor.Tools;
using Rentetor.Tools.GUI.Popups;
using Rentetor.Tools.References;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    internal class CharacterSheetPopupActivationView : CharacterSheetUiElement
    {
        [SerializeField]
        private PopupTrigger _trigger;

        [SerializeField]
        private BoolTargetGetter _isHovered;

        [SerializeField]
        private RectTransformReference _popupRect;

        [SerializeField]
        private RectTransform _rect;

        [SerializeField]
        private CharacterReference _popupCharacter;

        protected override void AdditionnalRegister(bool toggle)
        {
            base.AdditionnalRegister(toggle);

            _isHovered.Register(this, OnHoverCallback, toggle);
            _trigger.Listen(OnPopupTriggerCallback, toggle);

            if (toggle)
            {
                // On registration, the current hover state is applied at once rather than waiting
                // for the next change.
                OnHover(_isHovered.SafeGetValue(false));
            }
            // This runs on both registration and unregistration, so the current sheet is removed
            // from the popup character reference each time.
            OnPopupTrigger(false);
        }

        protected override void SetUp(CharacterSheet Sheet) { }

        private void OnHover(bool toggle)
        {
            // With no current sheet, the rect is unregistered even while hovered.
            toggle = toggle && Current.IsNotNull();
            _popupRect.RegisterObject(_rect, toggle);
        }

        private void OnPopupTrigger(bool toggle) { _popupCharacter.RegisterObject(Current, toggle); }

        #region CALLBACKS

        private System.Action<bool> _onPopupTriggerCallback;
        /// <summary>
        /// Caching the delegate gives the same instance to Listen when adding and when removing, so
        /// removal matches the listener that was added.
        /// </summary>
        private System.Action<bool> OnPopupTriggerCallback => _onPopupTriggerCallback ??= OnPopupTrigger;

        private System.Action<bool> _onHoverCallback;
        private System.Action<bool> OnHoverCallback => _onHoverCallback ??= OnHover;

        #endregion
    }
}
