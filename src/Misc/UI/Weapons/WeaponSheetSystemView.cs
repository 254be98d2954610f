/*
 * Hands the weapon sheet's system to the system UI element; a missing sheet passes null through
 * the conditional access.
 */
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Weapons.UI
{
    internal class WeaponSheetSystemView : WeaponSheetUiElement
    {
        [SerializeField] protected WeaponSystemUI _system;

        protected override void SetUp(WeaponSheet sheet) {
            var system = sheet.Safe()?.System.Safe();
            _system.SetInstance(system);
        }
    }
}
