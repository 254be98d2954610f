/*
 * Holds the CharacterSheet assets in a list value and looks them up by unique id, narration id or
 * a loose "weak" id. It also owns the Addressables handles for each character's animation table.
 * LoadAnimationTables is a coroutine that loads one table per sheet prefix, one after another, and
 * stores every handle. ReleaseAnimationTables releases all stored handles and empties the store,
 * so call it after loading is finished.
 */
using System.Collections;
using System.Collections.Generic;
using Rentetor.Extensions.StringExt;
using Rentetor.Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Values;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterList", menuName = "ValleLia/Characters/CharacterList")]
	public class CharacterList : ListValue<CharacterSheet>
	{
		/// <summary>
		/// Compares ids with case-sensitive equality and returns the first sheet that matches.
		/// </summary>
		public bool TryGetSheet(string uniqueId, out CharacterSheet sheet)
		{
			foreach (var elem in _value)
			{
				if (elem.UniqueId != uniqueId) continue;
				sheet = elem;
				return true;
			}

			sheet = default;
			return false;
		}

		/// <summary>
		/// NarrationId falls back to UniqueId when unset, so plain asset names match here too.
		/// </summary>
		public bool TryGetSheetNarration(string narrationId, out CharacterSheet sheet)
		{
			foreach (var elem in _value)
			{
				if (elem.NarrationId != narrationId) continue;
				sheet = elem;
				return true;
			}

			sheet = default;
			return false;
		}


		/// <summary>
		/// Tries the narration id as given, then with whitespace removed. After that, the first
		/// sheet whose spaceless unique id starts with it, ignoring case, is returned at once. For
		/// example, "Old Man" becomes "OldMan", which matches "OldManRiver".
		/// </summary>
		public bool TryGetSheetWeakId(string weakId, out CharacterSheet sheet)
		{
			if(TryGetSheetNarration(weakId, out sheet)) return true;
			weakId = weakId.RemoveWhiteSpace();
			if(TryGetSheetNarration(weakId, out sheet)) return true;

			// Otherwise the sheet with the highest FuzzyMatch score is kept. The first sheet
			// scoring above int.MinValue becomes the candidate, and ties keep the earlier sheet.
			int bestFuzzyMatchResult = int.MinValue;
			CharacterSheet bestMatchSheet = null;
			
			string uniqueId;
			foreach (var elem in _value)
			{
				uniqueId = elem.UniqueId.RemoveWhiteSpace();
				if (uniqueId.StartsWith(weakId, System.StringComparison.InvariantCultureIgnoreCase))
				{
					sheet = elem;
					return true;
				}
				uniqueId.FuzzyMatch(weakId, out int result);
				if (result > bestFuzzyMatchResult)
				{
					bestFuzzyMatchResult = result;
					bestMatchSheet = elem;
				}
			}
			if (bestMatchSheet.IsNotNull())
			{
				sheet = bestMatchSheet;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Handles pile up across repeated loads until ReleaseAnimationTables clears them.
		/// </summary>
		List<AsyncOperationHandle<CharacterAnimationsTable>> _tableLoadOperations = new ();
		
		public IEnumerator LoadAnimationTables()
		{
			foreach (var elem in GetValue)
			{
				var tableLoadOperation = CharacterAnimationsTable.LoadAsync(elem.Prefix);
				_tableLoadOperations.Add(tableLoadOperation);
				// Yielding the handle waits for that load to finish before the next prefix starts.
				yield return tableLoadOperation;
			}
		}

		public void ReleaseAnimationTables()
		{
			foreach (var tableLoadOperation in _tableLoadOperations)
			{
				Addressables.Release(tableLoadOperation);
			}
			_tableLoadOperations.Clear();
		}
	}
}
