/*
 * Builds the description and type label for abilities that have an entry in a modifiers table. For
 * such an ability, its modifiers are rendered by the modifiers descriptor, joined with the
 * separator and put into a format string. The same table lookup decides whether the ability gets
 * the perk type label. An ability missing from the table gets neither and both methods report
 * false.
 */
using Rentetor.ValleLia.Abilities;
using Rentetor.ValleLia.Abilities.Descriptions;
using Rentetor.ValleLia.Characteristics;
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "AbilityModifiersDescriptor", menuName = "ValleLia/Characters/AbilityModifiersDescriptor")]
    internal class AbilityModifiersDescriptor : AbilityDescriptor
    {
        [SerializeField, ContextualizedText] private string _format = "Awards bonus:\n- [MODS]";
        [SerializeField, TextArea] private string _modsSeparator = "\n- ";
        [SerializeField] private AbilityModifiersTable _table;
        [SerializeField] private ModifiersDescriptor _modifiersDescriptor;
        [SerializeField, ContextualizedText] private string _fullTypeFormat = "[Perk]";
        [SerializeField, ContextualizedText] private string _shortTypeFormat = "<link=\"Perk\">Pe</link>";

        public override bool TryGetDescription(Ability ability, out AbilityDescription description) {
            if (_table.TryGetValue(ability, out var modifiers)) {
                string modsDesc = _modifiersDescriptor.GetDescription(modifiers, _modsSeparator).Description;
                // Only the literal "[MODS]" placeholder is replaced, so a format string without it
                // keeps its text and shows no modifiers.
                string fullDescription = _format.Replace("[MODS]", modsDesc);
                description = new(fullDescription);
                return true;
            }

            description = null;
            return false;
        }

        public override bool TryGetType(Ability ability, out AbilityType type) {
            // The modifiers are discarded here; being in the table is enough to get the type
            // label.
            if (_table.TryGetValue(ability, out _)) {
                type = new(_fullTypeFormat, _shortTypeFormat);
                return true;
            }

            type = null;
            return false;
        }
    }
}
