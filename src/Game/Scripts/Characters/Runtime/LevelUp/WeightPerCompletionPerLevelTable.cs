using System.Collections.Generic;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    /// <summary> The weight of offering an ability of a chain level, per game progress. </summary>
    [CreateAssetMenu(fileName = "WeightPerCompletionPerLevelTable", menuName = "ValleLia/Characters/LevelUp/WeightPerCompletionPerLevelTable")]
    public class WeightPerCompletionPerLevelTable : RentetorScriptableObject
    {
        [System.Serializable] private class Row
        {
            public int completedRegions;
            public List<float> levelWeights;
        }

        [SerializeField] private List<Row> _rows;

        /// <summary> The weight in the last row reached with that many completed regions, 0 before the first row. </summary>
        public float GetWeight(int completedRegions, int abilityLevel)
        {
            float weight = 0;
            foreach (var row in _rows)
            {
                if (row.completedRegions > completedRegions) break;
                weight = row.levelWeights.SafeGet(abilityLevel - 1);
            }

            return weight;
        }
    }
}
