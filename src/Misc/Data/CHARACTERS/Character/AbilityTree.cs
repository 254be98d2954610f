/*
 * Groups abilities into serialized entries, each tagged with a level, and exposes a maximum level.
 * Callers can gather the abilities of every entry, gather those of one level, or find the level at
 * which an ability first appears.
 */
using System.Collections.Generic;
using Rentetor.ValleLia.Abilities;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "AbilityTree", menuName = "ValleLia/Characters/AbilityTree")]
    public class AbilityTree : RentetorScriptableObject
    {
        [System.Serializable]
        public class LevelEntry
        {
            public List<Ability> abilities;
            public int level = 1;
        }

        [SerializeField] private List<LevelEntry> _entries;
        [SerializeField] private int _abilitiesPerLevel = 3;
        [SerializeField] private int _levelMax = 7;
        public int LevelMax => _levelMax;

        public void FillAllAbilities(List<Ability> abilities) {
            foreach (var entry in _entries) {
                abilities.AddRangeNotNullNoDuplicate(entry.abilities);
            }
        }

        /// <summary>
        /// Only the first entry with a matching level is used, because of the break; a later entry
        /// with the same level adds nothing.
        /// </summary>
        public void FillAbilities(int level, List<Ability> abilities) {
            foreach (var entry in _entries) {
                if (entry.level == level) {
                    abilities.AddRangeNotNullNoDuplicate(entry.abilities);
                    break;
                }
            }
        }

        public bool HasAbility(Ability ability) => HasAbility(ability, out _);
        /// <summary>
        /// Entries are searched in list order, so an ability listed in several entries reports the
        /// level of the first one; -1 means it was not found.
        /// </summary>
        public bool HasAbility(Ability ability, out int level) {
            foreach (var entry in _entries) {
                if (entry.abilities.Contains(ability)) {
                    level = entry.level;
                    return true;
                }
            }

            level = -1;
            return false;
        }
    }
}
