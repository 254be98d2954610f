using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.ValleLia.Abilities
{
	/// <summary> A base ability followed by its upgrades, in order. </summary>
	[System.Serializable]
	public class AbilityDependencyChain
	{
		[SerializeField] private List<Ability> _abilities;

		public List<Ability> Abilities => _abilities;
	}

	/// <summary> The ability chains of the game. </summary>
	[CreateAssetMenu(fileName = "AbilityDependencyChainsTable", menuName = "ValleLia/Abilities/AbilityDependencyChainsTable")]
	public class AbilityDependencyChainsTable : RentetorScriptableObject
	{
		[SerializeField] private List<AbilityDependencyChain> _chains;

		public bool TryGetDependencyChain(Ability ability, out AbilityDependencyChain chain)
		{
			foreach (var entry in _chains)
			{
				if (!entry.Abilities.Contains(ability)) continue;
				chain = entry;
				return true;
			}

			chain = null;
			return false;
		}

		/// <summary> The 1-based rank of the ability in its chain, 1 outside any chain. </summary>
		public int GetLevel(Ability ability) => TryGetDependencyChain(ability, out var chain) ? chain.Abilities.IndexOf(ability) + 1 : 1;

		/// <summary> The first step of the chain of <paramref name="chainRoot"/> that the unit does not own, else its last step. </summary>
		/// <param name="level">The 1-based rank of the offer.</param>
		/// <param name="upgraded">The owned step the offer upgrades, null for the base.</param>
		public Ability GetOffer(Ability chainRoot, List<Ability> unitAbilities, out int level, out Ability upgraded)
		{
			upgraded = null;
			level = 1;
			if (!TryGetDependencyChain(chainRoot, out var chain)) return chainRoot;

			foreach (var step in chain.Abilities)
			{
				if (!unitAbilities.Contains(step)) return step;
				upgraded = step;
				level++;
			}

			level--;
			return upgraded;
		}
	}
}
