/*
 * Maps weapon slot ids to RectTransform roots under this object. A lookup falls back to a default
 * root when an id has no entry. Roots can be generated as child objects, one for each constraint
 * slot that has no live root yet.
 */
using System;
using System.Collections.Generic;
using Rentetor.ValleLia.Characters;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Weapons.UI
{
    public class WeaponSlotLayout : MonoBehaviour
    {
        [Serializable]
        public class WeaponSlotRoot : Pair<string, RectTransform>
        {
        }

        [SerializeField] private WeaponSlotsConstraints _constraints;
        [SerializeField] private RectTransform _default;
        [SerializeField] private List<WeaponSlotRoot> _roots;

        /// <summary>
        /// On a miss, root becomes _default and index keeps whatever the list lookup produced.
        /// </summary>
        public bool TryGetSlotRoot(string slotId, out RectTransform root, out int index) {
            if (_roots.TryGetValue(slotId, out root, out index)) {
                return true;
            }

            root = _default;
            return false;
        }

        public PoolableList<WeaponSlotRoot> PoolRoots(out List<WeaponSlotRoot> roots) => _roots.Pool(out roots);

        private void CreateRoots() {
            int slotsCount = _constraints.SlotsCount;
            for (int i = 0; i < slotsCount; i++) {
                string slotId = _constraints.SlotId(i);
                // An entry whose root is null is not reused; the new pair is appended after it
                // rather than replacing it.
                if (_roots.TryGetValue(slotId, out var root) && root.IsNotNull()) {
                    continue;
                }

                var go = new GameObject($"Slot {slotId}");
                // Passing false keeps the new object's local values instead of preserving its
                // world position under the new parent.
                go.transform.SetParent(transform, false);
                root = go.AddMissingComponent<RectTransform>();
                root.ResetLocalRectWithParent();
                _roots.Add(new WeaponSlotRoot()
                {
                    Key = slotId,
                    Value = root,
                });
            }
        }
    }
}
