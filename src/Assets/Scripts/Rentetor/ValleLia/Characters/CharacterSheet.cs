/*
 * Describes one character: its identifiers, its animation-table prefix, its localized display
 * name, its sprite references and its stats. The unique id is the asset name, and the narration id
 * falls back to it. GetValue reads a characteristic from the override stats when they exist and
 * contain it, otherwise from the common stats. Subscribers are kept in one delegate. The public
 * CallUpdateCallback goes through TryCallUpdateCallbackOrDelay, and the explicit
 * ILockableUpdateable method is what invokes them.
 */
using Rentetor.ValleLia.Characteristics;
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using Rentetor.Tools.Localization;
using Rentetor.Tools.Tables;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization.SmartFormat.Core.Extensions;
using UnityEngine.Serialization;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterSheet", menuName = "ValleLia/Characters/CharacterSheet")]
	public class CharacterSheet : RentetorScriptableObject, IUniqueId, ISelectable, IUpdateable, ILocalizable, ILockableUpdateable
	{
		/// <summary>
		/// FormerlySerializedAs keeps data saved under the old field name.
		/// </summary>
		[FormerlySerializedAs("_localizedNameKey"), LObsolete("Use the Localized Display Name instead"), SerializeField] private string _obsoleteName;
		/// <summary>
		/// This prefix is what CharacterList passes to CharacterAnimationsTable.LoadAsync to find
		/// this character's animations.
		/// </summary>
		[SerializeField] private string _prefix = "character";
		[SerializeField] private LocalizedStringHandler _localizedDisplayName;
		[SerializeField] private string _narrationId;

		[SerializeField] private AssetReferenceAtlasedSprite _portraitRef;
		[SerializeField] private AssetReferenceAtlasedSprite _inGamePlaceholderRef;

		[SerializeField] private Stats _commonStats;
		[SerializeField] private Stats _overridenStats;

		private bool ShowOverrideStats => !_overridenStats;
		
		public string UniqueId => name;
		/// <summary>
		/// A narration id that is empty or only whitespace counts as unset.
		/// </summary>
		public string NarrationId => _narrationId.IsNullOrWhitespace() ? UniqueId : _narrationId;
		public LocalizedStringHandler LocalizedDisplayName => _localizedDisplayName;
		
		[LObsolete("Use the Localized Display Name instead")]
		public string NameKey => _obsoleteName;
		public string Prefix => _prefix;
		[LObsolete("Use the Localized Display Name instead")]
		public string DisplayName => _localizedDisplayName.GetLocalizedString(false) ?? _obsoleteName;
		public Sprite Sprite => null;
		
		public override string ToString()
		{
			return $"CharacterSheet {name}";
		}
		
		public AssetReferenceAtlasedSprite PortraitRef => _portraitRef;
		public AssetReferenceAtlasedSprite InGamePlaceholderRef => _inGamePlaceholderRef;

		public int GetValue(Characteristic characteristic, Modifiers modifiers)
		{
			// The Unity object test is false when the override asset is missing or destroyed,
			// which sends the lookup to the common stats.
			if (_overridenStats && _overridenStats.ContainsKey(characteristic))
			{
				return _overridenStats.Get(characteristic, modifiers);
			}
			return _commonStats.Get(characteristic, modifiers);
		}

		private System.Action _onUpdatedCallback;

		/// <summary>
		/// True subscribes and false unsubscribes. A delegate added twice is invoked twice.
		/// </summary>
		public void RegisterUpdateCallback(System.Action callback, bool toggle)
		{
			if (toggle)
			{
				_onUpdatedCallback += callback;
			}
			else
			{
				_onUpdatedCallback -= callback;
			}
		}

		public void CallUpdateCallback() => this.TryCallUpdateCallbackOrDelay();
		void ILockableUpdateable.CallUpdateCallback() => _onUpdatedCallback?.Invoke();

		public void WriteLocalization(IFormattingInfo formattingInfo)
		{
			// When no handler is assigned, null is written.
			formattingInfo.Write(_localizedDisplayName?.GetLocalizedString(true));
		}
	}
}
