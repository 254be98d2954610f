/*
 * Asset that pairs one level number with a list of ability pools and exposes both read-only. The
 * pool list is shared, not copied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "LevelAbilityPoolsOverride", menuName = "ValleLia/Characters/LevelUp/LevelAbilityPoolsOverride")]
    public class LevelAbilityPoolsOverride : RentetorScriptableObject
    {
        [SerializeField] int _level;
        [SerializeField] List<AbilityPool> _pools;

        public int Level => _level;

        public IReadOnlyList<AbilityPool> Pools => _pools;
    }
}
