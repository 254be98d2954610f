using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.ValleLia.Abilities
{
	/// <summary> Shows a list of abilities, one ability card per item. </summary>
	public class AbilityListContextView : MonoBehaviour
	{
		[SerializeField] private AbilityContextUI _cardPrefab;

		private readonly List<AbilityContextUI> _cards = new();

		/// <summary> Replaces the cards shown by one card per ability. </summary>
		public void SetItems(IEnumerable<Ability> abilities)
		{
			foreach (var card in _cards) Destroy(card.gameObject);
			_cards.Clear();
			foreach (var ability in abilities)
			{
				var card = Instantiate(_cardPrefab, transform);
				card.gameObject.SetActive(true);
				card.SetInstance(new AbilityContext { ability = ability });
				_cards.Add(card);
			}
		}
	}
}
