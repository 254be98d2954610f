/*
 * Character list UI that takes its entries from a character list asset and shows each one through
 * pooled character UI controllers. Separators between entries come from a second pooler of plain
 * transforms. All list building and pooling behaviour comes from the base list controller.
 */
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using UnityEngine;
using UnityEngine.Serialization;

namespace Rentetor.ValleLia.Characters.UI
{
	[AddComponentMenu("ValleLia/Characters/UI/" + nameof(CharacterListUIController))]
	public class CharacterListUIController : ListUIController<CharacterSheet, CharacterUIController>
	{
		[System.Serializable]
		public class CharacterControllerItemPooler : BehaviourPooler<CharacterUIController>
		{
			public CharacterControllerItemPooler(int count) : base(count) { }
		}

		[SerializeField] CharacterList _characters;
		[SerializeField] CharacterControllerItemPooler _pooler;
		[FormerlySerializedAs("_separators")] [SerializeField] TransformPooler _separatorPooler;
		protected override Values.ListValue<CharacterSheet> DataSource => _characters;
		protected override Pooler<CharacterUIController> Pooler => _pooler;
		
		/// <summary>
		/// Separators are turned on just by assigning a separator prefab; leaving it empty disables
		/// them without further setup.
		/// </summary>
		protected override bool UseSeparator => _separatorPooler.Prefab != null;
		protected override Pooler<PoolableTransform> PoolerSeparator => _separatorPooler;
	}
}
