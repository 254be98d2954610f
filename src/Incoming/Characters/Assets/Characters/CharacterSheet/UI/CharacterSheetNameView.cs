/*
 * Shows a character sheet's name. When a localized string target is assigned, the sheet's
 * localized display name goes to that target. Otherwise the plain display name is formatted into
 * _format and written to a text component.
 */
using Rentetor.Tools;
using Rentetor.Tools.Localization;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    internal class CharacterSheetNameView : CharacterSheetUiElement
    {
        /// <summary>
        /// This key must match the placeholder used in _format, which is {Name} by default.
        /// </summary>
        private const string      CharacterNameId = "Name";
        [SerializeField]
        private string _format    = "{Name}";

        [SerializeField]
        private LocalizeStringValueTarget _target;
        [SerializeField]
        private RentetorText                _text;

        protected override void SetUp(CharacterSheet instance)
        {
            if (_target.IsNotNull())
            {
                // Replace editor name by display name
                _target.SafeSetValue(instance?.LocalizedDisplayName);
            }
            else if (_text.IsNotNull() && _format.IsNotNullOrEmpty())
            {
                using PoolableDictionary<string, string> dico = PoolableDictionary<string, string>.Pool();
                // A null sheet gives an empty name, so the format still receives a value.
                dico.Dictionary.Add(CharacterNameId, instance?.DisplayName ?? string.Empty);
                string localizedText = _format.LFormatSmart(dico.Dictionary);

                _text.SetText(localizedText);
            }
        }
    }
}
