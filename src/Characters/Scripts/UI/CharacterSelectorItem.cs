/*
 * Selector item that passes its current character sheet on to an optional sheet view after each
 * update.
 */
using Rentetor.Tools.GUI;
using UnityEngine;
using UnityEngine.Serialization;

namespace Rentetor.ValleLia.Characters.UI
{
	[AddComponentMenu("ValleLia/Characters/UI/" + nameof(CharacterSelectorItem))]
	public class CharacterSelectorItem : SelectorItem<CharacterSheet>
	{
		[SerializeField] CharacterSheetUI _view;
		
		protected override void OnUpdated()
		{
			base.OnUpdated();
			// The view is optional; without one the item still updates but shows nothing extra.
			if (_view)
				_view.SetInstance(_item);
		}
	}
}
