/*
 * Asset table that maps character sheets to lists of abilities, relying entirely on the generic
 * asset list table.
 */
using Rentetor.ValleLia.Abilities;
using Rentetor.Tools.Tables.Generic;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "CharacterAbilitiesTable.table.asset", menuName = "ValleLia/Characters/CharacterAbilitiesTable")]
    internal class CharacterAbilitiesTable : AssetListTable<CharacterSheet, Ability>
    {
    }
}
