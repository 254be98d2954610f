/*
 * Picks the abilities offered as choices when a character levels up. Override pools registered for
 * the exact level are tried first, and each gives at most one choice flagged as an override. The
 * remaining slots are filled by drawing pools at random, weighted by their bonus-adjusted weights,
 * until one of them yields an ability. Temporary lists and dictionaries are borrowed from pools
 * and handed back by the using blocks, so any list exposed through an out parameter is valid only
 * inside its block. A serialized flag chooses whether a pool's own pick is kept, or whether higher
 * chain-level picks are re-rolled by first drawing a chain level.
 */
using System.Collections.Generic;
using Rentetor.ValleLia.Abilities;
using Rentetor.Tools;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "AbilityPools", menuName = "ValleLia/Characters/LevelUp/AbilityPools")]
    public class AbilityPools : RentetorScriptableObject
    {
        /// <summary>
        /// Pools drawn for the slots left after overrides; the draw is weighted, so list order does
        /// not set priority.
        /// </summary>
        [SerializeField] List<AbilityPool> _pools;
        /// <summary>
        /// Every override whose Level equals the level being filled contributes all of its pools,
        /// so several matching entries stack.
        /// </summary>
        [SerializeField] List<LevelAbilityPoolsOverride> _overrides;
        /// <summary>
        /// Defaults to true, which keeps each pool's own pick; when false, special-action and
        /// higher chain-level picks are re-rolled by level weight.
        /// </summary>
        [SerializeField] BoolValueRef _dontPickUpgradeLevelFirst = new (true);

        public IReadOnlyList<AbilityPool> Pools => _pools;

        public void FillChoices(int level, List<Ability> unitAbilities, AbilityDependencyChainsTable chains, int choicesMaxCount,
            Dictionary<AbilityPool, int> weightBonuses, WeightModifierPerLevel weightModifierPerLevel,
            List<Ability> lockedAbilities, List<LevelUpPick> choicesToFill, out bool isOverride)
        {
            using (PoolableList<AbilityPool>.Pool(out List<AbilityPool> poolToPick))
            {
                // Override pools are trimmed at random down to choicesMaxCount, and each remaining
                // pool gets a single attempt that adds nothing if it fails.
                isOverride = TryFillOverride(level, poolToPick, choicesMaxCount);
                foreach (AbilityPool poolInstance in poolToPick)
                {
                    if (TryPick(unitAbilities, chains, weightModifierPerLevel, lockedAbilities, choicesToFill, poolInstance, out Ability pick))
                    {
                        LevelUpPick choice = StaticPooler<LevelUpPick>.Get();
                        choice.ability = pick;
                        choice.pool = poolInstance;
                        choice.isOverride = true;
                        choicesToFill.Add(choice);
                    }
                }
                // The loop starts from the current count, so entries already present and the
                // override picks use up slots; a failed attempt still consumes its slot. Example:
                // with a maximum of 3 and one override pick, i runs over 1 and 2, so at most two
                // more choices are added.
                for (int i = choicesToFill.Count; i < choicesMaxCount; i++)
                {
                    if (TryPick(unitAbilities, chains, weightBonuses, weightModifierPerLevel, lockedAbilities, choicesToFill, out AbilityPool pool, out Ability pick))
                    {
                        LevelUpPick choice = StaticPooler<LevelUpPick>.Get();
                        choice.ability = pick;
                        choice.pool = pool;
                        choice.isOverride = false;
                        choicesToFill.Add(choice);
                    }
                }
            }
        }

        public bool IsOverride(int level)
        {
            using (PoolableList<AbilityPool>.Pool(out List<AbilityPool> dummy))
            {
                // A maxCount of 0 skips the trimming, since only the returned bool is needed here.
                return TryFillOverride(level, dummy, 0);
            }
        }

        bool TryFillOverride(int level, List<AbilityPool> overriddenPools, int maxCount)
        {
            bool isOverride = false;
            foreach (LevelAbilityPoolsOverride poolOverride in _overrides)
            {
                if (poolOverride.Level == level)
                {
                    overriddenPools.AddRange(poolOverride.Pools);
                    isOverride = true;
                }
            }

            // A maxCount of zero or less keeps every matching pool.
            if (maxCount > 0)
            {
                while (overriddenPools.Count > maxCount) overriddenPools.PopRandom();
            }

            return isOverride;
        }

        bool TryPick(List<Ability> unitAbilities, AbilityDependencyChainsTable chains, Dictionary<AbilityPool, int> weightBonuses, WeightModifierPerLevel weightModifierPerLevel, List<Ability> locked, List<LevelUpPick> picks,
            out AbilityPool pool, out Ability pick)
        {
            using (PoolableExtensions.Pool(_pools, out List<AbilityPool> pools))
            {
                using (PoolableDictionary<AbilityPool, int>.Pool(out Dictionary<AbilityPool, int> bonusWeights))
                {
                    // Each pool's weight includes the caller's bonus for that pool and is
                    // truncated to an int before the draw.
                    foreach (AbilityPool newPool in pools) bonusWeights[newPool] = (int) newPool.GetWeight(weightBonuses.SafeGetValue(newPool));
                    // A drawn pool is removed so one that yields nothing is not tried again; the
                    // loop ends at the first success or once every pool has been tried.
                    while (!pools.IsNullOrEmpty())
                    {
                        pools.TryRandomDictionary(bonusWeights, out pool, out _);
                        pools.Remove(pool);
                        if (TryPick(unitAbilities, chains, weightModifierPerLevel, locked, picks, pool, out pick)) return true;
                    }
            
                    pool = null;
                    pick = null;
                    return false;
                }
            }
        }

        bool TryPick(List<Ability> unitAbilities, AbilityDependencyChainsTable chains, WeightModifierPerLevel weightModifierPerLevel, List<Ability> locked, List<LevelUpPick> picks, AbilityPool pool, out Ability pick)
        {
            if(_dontPickUpgradeLevelFirst)
                return pool.TryPick(unitAbilities, chains, locked, picks, out pick);
            
            if (!pool.TryPick(unitAbilities, chains, locked, picks, out pick)) return false;
            // Level-one picks from ordinary pools are kept as they are; special-action pools and
            // picks at chain level 2 or higher continue to the re-roll below.
            if (!pool.IsSpecialActions && chains.GetLevel(pick) <= 1) return true;
      
            using (pool.PoolCandidates(unitAbilities, chains, locked, picks, out List<Ability> candidates))
            {
                using (PoolableDictionary<int, int>.Pool(out Dictionary<int, int> levelWeight))
                {
                    foreach (Ability candidate in candidates)
                    {
                        int level = chains.GetLevel(candidate);
                        // GetLevelWeight is zero-based, so chain level 1 reads index 0. Example:
                        // candidates at levels 1, 2 and 2 give the map {1: weight(0), 2:
                        // weight(1)}.
                        if (!levelWeight.TryGetValue(level, out int _)) levelWeight[level] = weightModifierPerLevel.GetLevelWeight(level - 1);
                    }
        
                    using (PoolableExtensions.Pool(levelWeight.Keys, out List<int> levels))
                    {
                        int GetWeight(int level) => levelWeight.TryGetValue(level, out int weight) ? weight : 0;
                        // If no level can be drawn, the first pick stands and the method still
                        // reports success.
                        if (!levels.TryRandom(GetWeight, out int level, out _)) return true;
                        using (PoolSplitByLevel(candidates, chains, level, out List<Ability> levelCandidates))
                        {
                            using (pool.PoolWeights(levelCandidates, chains, out Dictionary<Ability, float> weights))
                            {
                                if (pool.TryPick(levelCandidates, weights, out Ability result))
                                {
                                    pick = result;
                                    return true;
                                }
                                // A failed draw within the chosen level also keeps the first pick.
                                return true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The caller must dispose the returned handle, and levelAbilities is valid only until
        /// then.
        /// </summary>
        PoolableList<Ability> PoolSplitByLevel(List<Ability> abilities, AbilityDependencyChainsTable chains, int level, out List<Ability> levelAbilities)
        {
            PoolableList<Ability> pool = PoolableList<Ability>.Pool(out levelAbilities);
            foreach (Ability entry in abilities)
            {
                if (chains.GetLevel(entry) == level) levelAbilities.Add(entry);
            }

            return pool;
        }
    }
}
