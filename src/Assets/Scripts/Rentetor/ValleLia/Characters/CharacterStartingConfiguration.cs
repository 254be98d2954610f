/*
 * Serializable data for a character's starting choices. These are kits, each naming a set of
 * weapons and abilities. Each kit can be shown as a selectable item titled by its kit name, and it
 * notifies listeners through its own change callback.
 */
using System.Collections.Generic;
using Rentetor.ValleLia.Abilities;
using Rentetor.ValleLia.Characters;
using Rentetor.ValleLia.Weapons;
using Rentetor.Tools.GUI;
using UnityEngine;
using UnityEngine.Serialization;

namespace Rentetor.ValleLia.Characters
{
	/// <summary>
	/// The starting configuration of a character, made of starting kits.
	/// </summary>
	[System.Serializable]
	public class CharacterStartingConfiguration
	{
		public List<StartingKit> kits;
	}

	[System.Serializable]
	public class StartingKit : ISelectable, IUpdateable
	{
		public string kitName;
		public List<WeaponSheet> weapons;
		public List<Ability> abilities;
		
		public Sprite Sprite => null;
		public string DisplayName => kitName;

		private System.Action _onChangeCallback;

		/// <summary>
		/// True adds the callback and false removes it. CallUpdateCallback invokes every registered
		/// callback.
		/// </summary>
		public void RegisterUpdateCallback(System.Action callback, bool toggle)
		{
			if (toggle)
			{
				_onChangeCallback += callback;
			}
			else
			{
				_onChangeCallback -= callback;
			}
		}

		public void CallUpdateCallback() => _onChangeCallback?.Invoke();
	}
}
