/*
 * Writes the contextualized name of a weapon sheet's system into a text component. The text is
 * left unchanged when the sheet, its system or the text component is missing.
 */
using Rentetor.ValleLia.Weapons.Descriptions;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Weapons.UI
{
    internal class WeaponSheetSystemNameView : WeaponSheetUiElement
    {
        [SerializeField] protected WeaponSystemDescriptor _descriptor;
        [SerializeField] private RentetorText _text;
        protected override void SetUp(WeaponSheet sheet) {
            if (sheet == null || sheet.System == null || _text == null) {
                return;
            }

            _text.SetText(_descriptor.Contextualize(sheet.System));
        }
    }
}
