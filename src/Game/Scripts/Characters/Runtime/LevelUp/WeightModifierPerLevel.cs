using System.Collections.Generic;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    /// <summary> The weight of offering an ability of each chain level (index 0 is level 1). </summary>
    [CreateAssetMenu(fileName = "WeightModifierPerLevel", menuName = "ValleLia/Characters/LevelUp/WeightModifierPerLevel")]
    public class WeightModifierPerLevel : RentetorScriptableObject
    {
        /// <summary>
        /// One weight per chain level, in order: the list's length caps the levels that can weigh
        /// more than 0.
        /// </summary>
        [SerializeField] private List<int> _weights;

        /// <summary> The weight of a 0-based level index, 0 out of range. </summary>
        public int GetLevelWeight(int levelIndex) { return _weights.SafeGet(levelIndex); }
    }
}
