// Stand-in for Unity Addressables: a key resolves at once to the live asset named like the key's file, nothing is unloaded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceLocations;

namespace UnityEngine.AddressableAssets
{
	public static class Addressables
	{
		/// <summary>
		/// This finishes at once, finding a live object by name, where Addressables loads
		/// asynchronously.
		/// </summary>
		public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
		{
			var asset = Find<TObject>(key);
			if (asset == null) Debug.LogError($"Addressables: no {typeof(TObject).Name} at key '{key}'");
			return new AsyncOperationHandle<TObject>(asset, asset == null ? AsyncOperationStatus.Failed : AsyncOperationStatus.Succeeded);
		}

		public static AsyncOperationHandle<IList<IResourceLocation>> LoadResourceLocationsAsync(object key)
		{
			var locations = new List<IResourceLocation>(1);
			if (Find<Object>(key) != null) locations.Add(new ResourceLocation());
			return new AsyncOperationHandle<IList<IResourceLocation>>(locations, AsyncOperationStatus.Succeeded);
		}

		/// <summary>
		/// Release does nothing in this stub, unlike Addressables, where it lowers the handle's
		/// reference count and can unload the asset.
		/// </summary>
		public static void Release<TObject>(AsyncOperationHandle<TObject> handle) { }

		/// <summary>
		/// This always returns true and destroys nothing, unlike Addressables, which destroys an
		/// instance it created and returns false for one it did not create.
		/// </summary>
		public static bool ReleaseInstance(AsyncOperationHandle<GameObject> handle) => true;

		private static TObject Find<TObject>(object key)
		{
			var name = Path.GetFileNameWithoutExtension((key is AssetReferenceAtlasedSprite reference ? reference.RuntimeKey : key)?.ToString());
			for (int i = Object.Live.Count - 1; i >= 0; i--)
			{
				if (Object.Live[i] is TObject asset && Object.Live[i].name == name) return asset;
			}
			return default;
		}

		private sealed class ResourceLocation : IResourceLocation { }
	}

	/// <summary> Holds the address of a sprite; its file name is the sprite's name. </summary>
	[Serializable]
	public class AssetReferenceAtlasedSprite
	{
		[SerializeField] private string _address;

		public AssetReferenceAtlasedSprite(string address) { _address = address; }

		public object RuntimeKey => _address;
		public bool RuntimeKeyIsValid() => !string.IsNullOrEmpty(_address);
	}
}

namespace UnityEngine.ResourceManagement.ResourceLocations
{
	public interface IResourceLocation { }
}

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public enum AsyncOperationStatus { None, Succeeded, Failed }

	/// <summary> An operation that is finished when it is made: its Completed handlers run as they are added. </summary>
	public readonly struct AsyncOperationHandle<TObject> : IEnumerator
	{
		public AsyncOperationHandle(TObject result, AsyncOperationStatus status)
		{
			Result = result;
			Status = status;
		}

		public TObject Result { get; }
		public AsyncOperationStatus Status { get; }
		public bool IsDone => Status != AsyncOperationStatus.None;
		public bool IsValid() => IsDone;
		public Task<TObject> Task => System.Threading.Tasks.Task.FromResult(Result);

		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add => value(this);
			remove { }
		}

		public TObject WaitForCompletion() => Result;

		object IEnumerator.Current => Result;
		bool IEnumerator.MoveNext() => !IsDone;
		void IEnumerator.Reset() { }
	}
}
