/*
 * Selectable list of the available characters, backed by pooled selector items. The chosen
 * character is exposed through a character reference, so other components can read the current
 * selection from that reference. Separators are drawn from a transform pooler. Selection and
 * layout behaviour live in the base selector.
 */
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using UnityEngine;
using UnityEngine.Serialization;
using Values;

namespace Rentetor.ValleLia.Characters.UI
{
	[AddComponentMenu("ValleLia/Characters/UI/" + nameof(CharacterSelector))]
	public class CharacterSelector : Selector<CharacterSheet, CharacterSelectorItem>
	{
		[System.Serializable]
		public class CharacterSelectorItemPooler : BehaviourPooler<CharacterSelectorItem>
		{
			public CharacterSelectorItemPooler(int count) : base(count) { }
		}

		[SerializeField] CharacterReference _selectedCharacter;
		[SerializeField] CharacterList _availableCharacters;
		[SerializeField] CharacterSelectorItemPooler _pooler;
		/// <summary>
		/// The old serialized name is kept so data saved under "_separators" still loads into this
		/// field.
		/// </summary>
		[FormerlySerializedAs("_separators")] [SerializeField] TransformPooler _separatorPooler;

		protected override ListValue<CharacterSheet> DataSource => _availableCharacters;
		protected override Reference<CharacterSheet> SelectedItem => _selectedCharacter;
		protected override Pooler<CharacterSelectorItem> Pooler => _pooler;
		
		/// <summary>
		/// Separators appear only when a separator prefab has been assigned.
		/// </summary>
		protected override bool UseSeparator => _separatorPooler.Prefab != null;
		protected override Pooler<PoolableTransform> PoolerSeparator => _separatorPooler;
	}
}
