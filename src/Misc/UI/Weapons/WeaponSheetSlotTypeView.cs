/*
 * Sets a boolean UI target to whether the slot named by _id is among the slots that the
 * constraints allow for the weapon sheet's system. A missing sheet, system or constraints asset
 * sets the target to false.
 */
using System.Collections.Generic;
using Rentetor.ValleLia.Characters;
using Rentetor.ValleLia.Weapons;
using Rentetor.Tools;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.ValleLia.Weapons.UI
{
    internal class WeaponSheetSlotTypeView : WeaponSheetUiElement
    {
        [SerializeField] private WeaponSlotsConstraints _constraints;
        [SerializeField] private string _id;
        [SerializeField] private BoolTarget _target;

        protected override void SetUp(WeaponSheet sheet) {
            if (sheet == null || sheet.System == null || _constraints == null) {
                _target.SafeSetValue(false);
                return;
            }

            var system = sheet.System;
            // The pooled list is handed back when the using scope ends, so it must not be kept
            // beyond this method.
            using var pooledSlots = PoolableList<string>.Pool();
            _constraints.FillValidSlots(system, pooledSlots.List);
            _target.SafeSetValue(pooledSlots.List.Contains(_id));
        }

        /// <summary>
        /// Yields an empty id first, then the constraints' slot ids in index order.
        /// </summary>
        private IEnumerable<string> GetIds() {
            yield return string.Empty;
            if (_constraints) {
                for (int i = 0, length = _constraints.SlotsCount; i < length; i++) {
                    yield return _constraints.SlotId(i);
                }
            }
        }
    }
}
