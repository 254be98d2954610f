/*
 * Holds an asset-menu table that maps each character sheet to a block of multi-line text, marked
 * with LObsolete pointing to CharacterLocalizedTextTable; TryGetText looks a sheet up in the
 * serialized dictionary and GetText wraps it.
 */
#pragma warning disable 0169, 0649

using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [LObsolete("Use CharacterLocalizedTextTable instead.")]
    [CreateAssetMenu(fileName = "CharacterTextTable", menuName = "ValleLia/Characters/CharacterTextTable")]
    public class CharacterTextTable : RentetorScriptableObject
    {
        #region Serialized Fields

        [SerializeField] private SerializedCharacterTextDictionary _entries;

        #endregion

        #region Serialized

        [System.Serializable] private class Text
        {
            [SerializeField, TextArea(4, 10)] public string text = "";
        }

        [System.Serializable] private class CharacterTextPair : Pair<CharacterSheet, Text> { }

        [System.Serializable] private class SerializedCharacterTextDictionary : SerializedDictionary<CharacterSheet, Text, CharacterTextPair> { }

        #endregion

        #region Public methods

        public bool TryGetText(CharacterSheet sheet, out string text)
        {
            var found = _entries.TryGetValue(sheet, out var textObj);

            // On a miss the out value is an empty string rather than null, so TryGetText callers
            // always receive a non-null string.
            text = found ? textObj.text : string.Empty;

            return found;
        }

        /// <summary>
        /// Returns null for a sheet with no entry, which is how callers can tell a missing entry
        /// from a stored empty text.
        /// </summary>
        public string GetText(CharacterSheet sheet) { return TryGetText(sheet, out var text) ? text : null; }

        #endregion
    }
}
