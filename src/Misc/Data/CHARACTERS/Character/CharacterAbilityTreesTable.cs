/*
 * Serialized lookup from a character sheet to its ability tree, which can also be searched in
 * reverse to find the sheet that owns a tree. The nested pair and dictionary subclasses give the
 * generic serialized dictionary concrete types for the _entries field.
 */
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "CharacterAbilityTreesTable", menuName = "ValleLia/Characters/CharacterAbilityTreesTable")]
    public class CharacterAbilityTreesTable : RentetorScriptableObject
    {
        [System.Serializable]
        private class CharacterAbilityTree : Pair<CharacterSheet, AbilityTree>
        {
        }

        [System.Serializable]
        private class SerializedCharacterAbilityTreeDictionary : SerializedDictionary<CharacterSheet, AbilityTree, CharacterAbilityTree>
        {
        }

        [SerializeField] private SerializedCharacterAbilityTreeDictionary _entries;

        /// <summary>
        /// Returns null when the sheet has no tree.
        /// </summary>
        public AbilityTree GetAbilityTree(CharacterSheet sheet) => _entries.TryGetValue(sheet, out AbilityTree tree) ? tree : null;
        public bool TryGetAbilityTree(CharacterSheet sheet, out AbilityTree abilityTree) => _entries.TryGetValue(sheet, out abilityTree);
        /// <summary>
        /// If several sheets map to the same tree, the owner is whichever key the enumeration
        /// yields first. The MoveNext result is not checked because the non-empty test has already
        /// passed.
        /// </summary>
        public bool TryGetOwner(AbilityTree tree, out CharacterSheet owner) {
            var keys = _entries.GetKeysWithValue(tree);
            if (!keys.IsNullOrEmpty()) {
                using var enumerator = keys.GetEnumerator();
                enumerator.MoveNext();
                owner = enumerator.Current;
                return true;
            }

            owner = null;
            return false;
        }
    }
}
