/*
 * Shows the abilities that _characterAbilitiesTable lists for the displayed sheet in an ability
 * list view.
 */
using System.Collections.Generic;
using Rentetor.ValleLia.Abilities;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    class CharacterSheetAbilitiesTableView : CharacterSheetUiElement
    {
        [SerializeField] CharacterAbilitiesTable _characterAbilitiesTable;
        [SerializeField] AbilityListContextView _target;

        protected override void SetUp(CharacterSheet instance)
        {
            // The list is borrowed only for this block.
            using (_characterAbilitiesTable.Pool(instance, out List<Ability> abilities))
            {
                _target.Safe().SetItems(abilities);
            }
        }
    }
}
