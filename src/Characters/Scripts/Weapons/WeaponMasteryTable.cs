/*
 * Asset that decides whether a character may use a weapon system. Some weapons are common to
 * everyone, each character sheet can list the weapons it starts with, and each ability can list
 * weapons it unlocks. CanUse checks these sources in that order and returns true at the first
 * match.
 */
using System.Collections.Generic;
using Rentetor.ValleLia.Abilities;
using Rentetor.ValleLia.Weapons;
using Rentetor.Tools.Unsealer;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "WeaponMasteryTable", menuName = "ValleLia/Characters/WeaponMasteryTable")]
    public class WeaponMasteryTable : RentetorScriptableObject
    {
        [System.Serializable]
        class CharacterEntry : Tools.Pair<CharacterSheet, List<WeaponSystem>> { }
        
        [System.Serializable]
        class CharactersWeaponMasteryDictionary : Tools.SerializedDictionary<CharacterSheet, List<WeaponSystem>, CharacterEntry> { }

        [System.Serializable]
        class AbilityEntry : Tools.Pair<Ability, List<WeaponSystem>> { }
        
        [System.Serializable]
        class AbilitiesWeaponMasteryDictionary : Tools.SerializedDictionary<Ability, List<WeaponSystem>, AbilityEntry> { }

        [Header("Everyone can use these weapons")]
        [SerializeField] List<WeaponSystem> _common;

        [Header("Player Characters start with the mastery of these weapons")]
        [SerializeField] CharactersWeaponMasteryDictionary _sheets;
        
        [Header("Abilities required to unlock weapons")]
        [SerializeField] AbilitiesWeaponMasteryDictionary _abilities;

        public bool CanUse(WeaponSheet weapon, CharacterSheet sheet, List<Ability> abilities)
        {
            // A null weapon sheet becomes a null system, which the overload below rejects.
            return CanUse(weapon?.System, sheet, abilities);
        }
        
        public bool CanUse(WeaponSystem weapon, CharacterSheet sheet, List<Ability> abilities)
        {
            if (weapon.IsNull()) return false;
            // Common weapons are allowed even when no sheet or abilities are given.
            if (_common.Contains(weapon)) return true;
            if (sheet.IsNull()) return false;
            if (_sheets.TryGetValue(sheet, out List<WeaponSystem> sheetWeapons) && sheetWeapons.Contains(weapon)) return true;
            // If the weapon is in neither the common list nor the sheet's list, only the abilities
            // remain to grant it.
            if (abilities.IsNullOrEmpty()) return false;
            // Each ability is tried in turn. For example, with abilities [A, B] where only B maps
            // to the weapon, A fails and B returns true.
            foreach (Ability ability in abilities)
            {
                if (_abilities.TryGetValue(ability, out List<WeaponSystem> abilityWeapons) && abilityWeapons.Contains(weapon)) return true;
            }

            return false;
        }

        public bool IsCommonWeapon(WeaponSystem system)
        {
            return _common.Contains(system);
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, so calling twice adds the common
        /// weapons twice.
        /// </summary>
        public void FillCommonWeapons(List<WeaponSystem> systems)
        {
            systems.AddRange(_common);
        }
    }
}
