/*
 * Shows whether the ability in the given context appears in a character ability pools table,
 * writing false when there is no context or no ability.
 */
using Rentetor.ValleLia.Abilities;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    class ExistInCharacterPoolsAbilityView : AbilityUiElement
    {
        [SerializeField] CharacterAbilityPoolsTable _table;
        [SerializeField] BoolTarget _target;

        protected override void SetUp(AbilityContext instance)
        {
            Ability ability = instance?.ability;
            _target.SafeSetValue(ability.IsNotNull() && _table.Contains(ability));
        }
    }
}
