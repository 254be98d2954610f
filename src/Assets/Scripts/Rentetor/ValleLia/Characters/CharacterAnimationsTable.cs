/*
 * Holds one character's list of MsAnimation entries and finds them by name. It also loads such
 * tables from Addressables and checks that they exist, keyed by a character prefix. GetAnim first
 * asks GetAnimNoFallback for a case-insensitive exact match, then falls back to the first entry
 * whose name contains the request. Both comparisons lower-case strings through one static cache
 * shared by every table. Exists and ExistsAsyncTask both query resource locations for the prefix's
 * address, then read and release that handle in CheckAndReleaseExistsAsyncOperation.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Rentetor.Extensions.StringExt;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;
using Rentetor.Tools;
using Values;
using Debug = UnityEngine.Debug;

namespace Rentetor.ValleLia.Characters
{
	[CreateAssetMenu(fileName = "CharacterAnimationsTable", menuName = "ValleLia/Characters/CharacterAnimationsTable")]
	public class CharacterAnimationsTable : ScriptableObject
	{
		/// <summary>
		/// Shared by all instances, this maps each original string to its lower-cased form. It
		/// covers both stored names and requested names, so repeated lookups skip ToLower. No shown
		/// code removes entries.
		/// </summary>
		private static Dictionary<string, string> _loweredAnimNames = null;
		/// <summary>
		/// The cache is created on first use with room for 1000 entries.
		/// </summary>
		private static Dictionary<string, string> LoweredAnimNames => _loweredAnimNames ??= new(1000);

		private static Regex _regex = new Regex(@"\d+$");

		[SerializeField] private FloatValue _frameDuration;
		[SerializeField] private string _character;
		[SerializeField] private List<MsAnimation> _anims;

		/// <summary>
		/// Reads the FloatValue asset on each call, so the serialized field must be assigned.
		/// </summary>
		public float FrameDuration => _frameDuration.GetValue;
		public string Character => _character;
		/// <summary>
		/// Builds an empty list when serialization left the field null, so lookups never loop over
		/// null.
		/// </summary>
		public List<MsAnimation> Anims => _anims ??= new List<MsAnimation>(10);

		/// <summary>
		/// Removes every occurrence of the type name from the asset name. For example,
		/// "HeroCharacterAnimationsTable" gives "Hero".
		/// </summary>
		public string Id => name.Replace("CharacterAnimationsTable", string.Empty);

		public void SetCharacter(string character)
		{
			_character = character;
		}

		public void Clear()
		{
			_anims.Clear();
		}

		/// <summary>
		/// Returns null for a null or empty request. Otherwise list order decides: with entries
		/// "Idle" and "Walk_Left", a request of "walk" has no exact match, but "walk_left" contains
		/// "walk", so Walk_Left is returned.
		/// </summary>
		public MsAnimation GetAnim(string animName)
		{
			if (animName.IsNullOrEmpty())
			{
				Debug.LogError("Null anim was requested");
				return null;
			}

			// The exact match runs first so that an entry named exactly like the request wins over
			// an earlier entry that only contains it.
			var result = GetAnimNoFallback(animName);
			if (result != null) return result;

			foreach (var anim in Anims)
			{
				// Null entries and entries without a name are skipped rather than matched.
				if (anim == null || anim.AnimName.IsNullOrEmpty()) continue;
				if (Contains(anim.AnimName, animName))
				{
					return anim;
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first entry whose name equals the request, ignoring case, or null if none
		/// does.
		/// </summary>
		public MsAnimation GetAnimNoFallback(string animName)
		{
			if (animName.IsNullOrEmpty())
			{
				Debug.LogError("Null anim was requested");
				return null;
			}

			foreach (var anim in Anims)
			{
				if (anim == null || anim.AnimName.IsNullOrEmpty()) continue;
				if (Matches(anim.AnimName, animName))
				{
					return anim;
				}
			}

			return null;
		}

		public void Sort()
		{
		}

		/// <summary>
		/// For example, prefix "Hero" gives
		/// "CharacterAnimationsTable/HeroCharacterAnimationsTable.asset". Assets must be addressed
		/// exactly like this to be found.
		/// </summary>
		public static string GetAssetLocation(string prefix)
		{
			return $"CharacterAnimationsTable/{prefix}CharacterAnimationsTable.asset";
		}

		/// <summary>
		/// The caller owns the returned handle and must release it through Addressables.
		/// CharacterList keeps these handles for that purpose.
		/// </summary>
		public static AsyncOperationHandle<CharacterAnimationsTable> LoadAsync(string prefix)
		{
			return Addressables.LoadAssetAsync<CharacterAnimationsTable>(GetAssetLocation(prefix));
		}

		/// <summary>
		/// Checks addressables if an asset exists at it's table's specific location.
		/// </summary>
		/// <param name="prefix">The prefix identifying the character</param>
		/// <returns></returns>
		public static async Task<bool> ExistsAsyncTask(string prefix)
		{
			var getResourceLocationsAsyncOp = GetExistsAsyncOperation(prefix);
			await getResourceLocationsAsyncOp.Task;
			return CheckAndReleaseExistsAsyncOperation(getResourceLocationsAsyncOp);
		}

		/// <summary>
		/// Checks addressables if an asset exists at it's table's specific location.
		/// </summary>
		/// <remarks>
		/// This method blocks the game until complete.<br />
		/// Prefer using it in the editor, and using the Async alternative at runtime. <see cref="ExistsAsyncTask" />
		/// </remarks>
		/// <param name="prefix">The prefix identifying the character</param>
		/// <returns></returns>
		public static bool Exists(string prefix)
		{
			var getResourceLocationsAsyncOp = GetExistsAsyncOperation(prefix);
			// Blocks the calling thread until the location query finishes.
			getResourceLocationsAsyncOp.WaitForCompletion();
			return CheckAndReleaseExistsAsyncOperation(getResourceLocationsAsyncOp);
		}

		/// <summary>
		/// Pass the returned handle to CheckAndReleaseExistsAsyncOperation once it completes,
		/// because that call is what releases it.
		/// </summary>
		public static AsyncOperationHandle<IList<IResourceLocation>> GetExistsAsyncOperation(string prefix)
		{
			return Addressables.LoadResourceLocationsAsync(GetAssetLocation(prefix));
		}

		public static bool CheckAndReleaseExistsAsyncOperation(AsyncOperationHandle<IList<IResourceLocation>> asyncOperationHandle)
		{
			// Gives false when the query failed or found no location. Result is read before
			// Release because the handle is unusable after it.
			var check = asyncOperationHandle.Status == AsyncOperationStatus.Succeeded && asyncOperationHandle.Result.Count > 0;
			Addressables.Release(asyncOperationHandle);
			return check;
		}

		/// <summary>
		/// Grabs the names of all CharacterAnimationsTable assets.
		/// </summary>
		/// <returns>An enumerable of dropdown items pointing to their own name.</returns>
		public static IEnumerable<ValueDropdownItem<string>> GetValueDropdownPrefixTable()
		{
			var list = SafeEditorUtility.GetNames<CharacterAnimationsTable>();

			foreach (var elem in list)
			{
				// The label is the full asset name, and the value is that name with the trailing
				// type name cut off. Each name must be at least as long as
				// "CharacterAnimationsTable", or Substring throws.
				yield return new ValueDropdownItem<string>(elem, elem.Substring(0, elem.Length - nameof(CharacterAnimationsTable).Length));
			}
		}

		/// <summary>
		/// Both sides are lowered with the current culture and cached, then compared for equality.
		/// </summary>
		static bool Matches(string animName, string requested)
		{
			if (!LoweredAnimNames.TryGetValue(animName, out var loweredAnimName))
			{
				loweredAnimName = animName.ToLower();
				LoweredAnimNames[animName] = loweredAnimName;
			}

			if (!LoweredAnimNames.TryGetValue(requested, out var loweredRequested))
			{
				loweredRequested = requested.ToLower();
				LoweredAnimNames[requested] = loweredRequested;
			}

			return loweredAnimName == loweredRequested;
		}

		/// <summary>
		/// Same lowering and caching as Matches, but this tests for a substring of the stored name.
		/// </summary>
		static bool Contains(string animName, string requested)
		{
			if (!LoweredAnimNames.TryGetValue(animName, out var loweredAnimName))
			{
				loweredAnimName = animName.ToLower();
				LoweredAnimNames[animName] = loweredAnimName;
			}

			if (!LoweredAnimNames.TryGetValue(requested, out var loweredRequested))
			{
				loweredRequested = requested.ToLower();
				LoweredAnimNames[requested] = loweredRequested;
			}

			return loweredAnimName.Contains(loweredRequested);
		}
	}
}
