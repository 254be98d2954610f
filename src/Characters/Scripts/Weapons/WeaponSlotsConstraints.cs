/*
 * Defines weapon slots, each with an id, a display name and the weapon systems it accepts, plus an
 * asset that holds an ordered list of such slots. It can gather the ids of every slot that accepts
 * a given system, or check one slot by id.
 */
using System.Collections.Generic;
using Rentetor.Extensions.StringExt;
using Rentetor.ValleLia.Weapons;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [System.Serializable]
    public class Slot
    {
        [SerializeField] string _id;
        [SerializeField] string _name;
        [SerializeField] List<WeaponSystem> _allowedSystems;

        public string Id => _id;
        public string Name => _name;

        public bool IsValid(WeaponSystem system)
        {
            return _allowedSystems.Contains(system);
        }
    }

    [CreateAssetMenu(fileName = "WeaponSlotsConstraints", menuName = "ValleLia/Characters/" + nameof(WeaponSlotsConstraints))]
    public class WeaponSlotsConstraints : RentetorScriptableObject
    {
        [SerializeField] List<Slot> _entries;

        public int SlotsCount => _entries.Count;
        /// <summary>
        /// Indexes the list directly, so an index outside 0 to SlotsCount - 1 throws.
        /// </summary>
        public string SlotId(int index) => _entries[index].Id;

        /// <summary>
        /// Adds the id of every accepting slot to the caller's list without clearing it first.
        /// </summary>
        public void FillValidSlots(WeaponSystem system, List<string> slotIds)
        {
            foreach (Slot slot in _entries)
            {
                if (slot.IsValid(system)) slotIds.Add(slot.Id);
            }
        }
        
        public bool IsValidSlot(WeaponSystem system, string slotId)
        {
            foreach (Slot slot in _entries)
            {
                // The first slot whose id matches under CompareIgnoreCase decides the result, so
                // any later slot with the same id is ignored. An unknown id gives false.
                if (slot.Id.CompareIgnoreCase(slotId)) return slot.IsValid(system);
            }
            return false;
        }
    }
}
