/*
 * Exposes the current character sheet to the localization system as a string variable. SetUp
 * places the sheet into one CharacterSheetVariable and stores it as the persistent variable of the
 * LocalizeStringVariable. CharacterSheetVariable gives the sheet's Prefix as its localization id.
 */
using Rentetor.Tools;
using Rentetor.Tools.Localization;
using UnityEngine;
using UnityEngine.Localization;

namespace Rentetor.ValleLia.Characters.UI
{
    /// <summary>
    /// Character reference used as a localization variable
    /// </summary>
    [System.Serializable]
    [DisplayName("Character")]
    public class CharacterSheetVariable : UpdateableVariable<CharacterSheet>, ILocalizationId
    {
        /// <summary>
        /// Returns null when no sheet is set.
        /// </summary>
        public string LocalizationId => Value.Safe()?.Prefix;
    }

    internal class CharacterSheetLocalizationVariableView : CharacterSheetUiElement
    {
        [SerializeField]
        private LocalizeStringVariable _variable;

        private CharacterSheetVariable _persistentVariable;
        /// <summary>
        /// The variable is created once: an existing variable on _variable is reused, otherwise a
        /// new one is made. Later calls then update the same instance.
        /// </summary>
        private CharacterSheetVariable PersistentVariable => _persistentVariable ??= _variable.SafeGetVariable<CharacterSheetVariable>() ?? new CharacterSheetVariable();

        protected override void SetUp(CharacterSheet sheet)
        {
            CharacterSheetVariable variable = PersistentVariable;
            variable.Value = sheet;

            _variable.SafeSetPersistentVariable(variable);
        }

        private void OnValueChanged() { SetUp(Current); }
    }
}
