/*
 * Supplies an audio event chosen per character, looking up the referenced character's sheet in an
 * audio event table.
 */
using System.Collections.Generic;
using Rentetor.Tools;
using Rentetor.Tools.Audio;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    internal class CharacterAudioProvider : AudioEventProvider
    {
        [SerializeField] private CharacterReference _reference;
        [SerializeField] private CharacterAudioEventTable _table;

        public override bool TryGetEvent(out AudioEvent audioEvent) {
            var sheet = _reference.SafeGetObject();
            if (_table.IsNotNull()) {
                _table.TryGetValue(sheet, out audioEvent);
            }
            else {
                audioEvent = null;
            }

            // Success follows the event found, not the lookup result, so a table entry holding a
            // null event also reports false.
            return audioEvent.IsNotNull();
        }

        public override void FillAllEvents(List<AudioEvent> audioEvents) {
            if (_table.IsNotNull()) {
                // Lists the table's events whichever character is referenced.
                audioEvents.AddRangeNotNullNoDuplicate(_table.Values);
            }
        }
    }
}
