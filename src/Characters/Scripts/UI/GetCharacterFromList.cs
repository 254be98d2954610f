/*
 * Picks a character from a character list by integer and shows it in a character sheet view. The
 * list is listened to while the component is enabled, so list changes trigger a refresh through
 * the value changed handler.
 */
using System;
using System.Collections.Generic;
using Values;

namespace Rentetor.ValleLia.Characters.UI
{
	[UnityEngine.AddComponentMenu("ValleLia/Characters/UI/" + nameof(GetCharacterFromList))]
	class GetCharacterFromList : Tools.ValueTarget.IntTargetItemFromList<CharacterSheet>
	{
		[UnityEngine.SerializeField] CharacterList _list;
		[UnityEngine.SerializeField] CharacterSheetUI _view;

		System.Action _onChangeCallback;
		System.Action OnChangeCallback => _onChangeCallback ??= OnValueChanged;
		
		protected override void OnAfterOnEnable()
		{
			base.OnAfterOnEnable();
			// Registration happens after the base enable and is removed before the base disable,
			// so the listener never outlives the enabled state.
			Register(true);
		}

		protected override void OnBeforeOnDisable()
		{
			Register(false);
			base.OnBeforeOnDisable();
		}
		
		protected override IList<CharacterSheet> GetList()
		{
			// A missing list yields null instead of throwing.
			return _list.IsNull() ? null : _list.GetValue;
		}

		protected override void UpdateTarget(CharacterSheet value)
		{
			_view.SetInstance(value);
		}

		void Register(bool toggle)
		{
			_list.Listen(this, OnChangeCallback, toggle);
		}
	}
}
