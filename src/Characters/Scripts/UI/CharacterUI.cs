/*
 * Selector item that rechecks every frame whether it may be selected, refusing the character held
 * by a forbidden reference.
 */
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
	[AddComponentMenu("ValleLia/Characters/UI/" + nameof(CharacterUI))]
	public class CharacterUI : CharacterSelectorItem
	{
		[SerializeField] protected CharacterReference _forbiddenValue;
		
		void Update()
		{
			SetCanBeSelected();
		}

		protected override bool CheckCanBeSelected()
		{
			// With no forbidden character set, only the base rule applies.
			return base.CheckCanBeSelected() && (_forbiddenValue?.Object == null || Item != _forbiddenValue.Object);
		}
	}
}
