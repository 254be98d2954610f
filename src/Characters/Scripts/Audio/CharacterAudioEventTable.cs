/*
 * Asset table that maps each character sheet to an audio event, with all lookup behaviour
 * inherited.
 */
using Rentetor.Tools.Audio;
using Rentetor.Tools.Tables.Generic;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterAudioEventTable", menuName = "ValleLia/Characters/CharacterAudioEventTable")]
	public class CharacterAudioEventTable : AssetTable<CharacterSheet, AudioEvent> { }
}
