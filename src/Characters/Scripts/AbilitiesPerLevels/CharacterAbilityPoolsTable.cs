/*
 * Maps each character sheet to its AbilityPools asset through a serialized dictionary. It answers
 * lookups from sheet to pools and from pools back to a sheet, and checks whether any character's
 * pool holds a given ability. PoolAbilities merges every pool of one sheet into a borrowed list
 * that the caller releases by disposing the returned handle.
 */
using System;
using System.Collections.Generic;
using Rentetor.ValleLia.Abilities;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "CharacterAbilityPoolsTable", menuName = "ValleLia/Characters/LevelUp/CharacterAbilityPoolsTable")]
    public class CharacterAbilityPoolsTable : RentetorScriptableObject
    {
        [Serializable]
        class CharacterAbilityPools : Pair<CharacterSheet, AbilityPools> { }
        
        [Serializable]
        class SerializedCharacterAbilityPoolsDictionary : SerializedDictionary<CharacterSheet, AbilityPools, CharacterAbilityPools> { }

        [SerializeField] SerializedCharacterAbilityPoolsDictionary _entries;

        /// <summary>
        /// Returns null when the sheet has no entry.
        /// </summary>
        public AbilityPools GetAbilityPools(CharacterSheet sheet)
        {
            return _entries.TryGetValue(sheet, out AbilityPools pools) ? pools : null;
        }

        public bool TryGetAbilityPools(CharacterSheet sheet, out AbilityPools abilityPools)
        {
            // A null sheet is rejected before the dictionary lookup.
            if (sheet.IsNull())
            {
                abilityPools = null;
                return false;
            }
            return _entries.TryGetValue(sheet, out abilityPools);
        }
        
        public bool TryGetOwner(AbilityPools pools, out CharacterSheet owner)
        {
            // When several sheets share the same pools asset, only the first key the enumeration
            // yields is reported as the owner.
            IEnumerable<CharacterSheet> owners = _entries.GetKeysWithValue(pools);
            if (!owners.IsNullOrEmpty())
            {
                IEnumerator<CharacterSheet> enumerator = owners.GetEnumerator();
                enumerator.MoveNext();
                owner = enumerator.Current;
                return true;
            }

            owner = null;
            return false;
        }

        public PoolableList<Ability> PoolAbilities(CharacterSheet sheet, out List<Ability> abilities)
        {
            // The list stays empty when the sheet has no pools, and it is returned to its pool
            // when the handle is disposed.
            PoolableList<Ability> pool = PoolableList<Ability>.Pool(out abilities);
            if (TryGetAbilityPools(sheet, out AbilityPools pools))
            {
                foreach (AbilityPool abilityPool in pools.Pools) abilities.AddRangeNotNullNoDuplicate(abilityPool.Abilities);
            }
            return pool;
        }

        internal bool Contains(Ability ability)
        {
            // Scans every pool of every character and stops at the first pool containing the
            // ability.
            foreach (AbilityPools pools in _entries.Values)
            {
                foreach (AbilityPool pool in pools.Pools)
                {
                    if (pool.Contains(ability)) return true;
                }
            }
            return false;
        }
    }
}
