using System;
using System.Collections;
using Rentetor.Tools;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace Rentetor.ValleLia.Characters
{
	[AddComponentMenu("ValleLia/Characters/CharacterAnimPlayer")]
	public class CharacterAnimPlayer : MonoBehaviour
	{
		[SerializeField] private SpriteRenderer _renderer;
		[SerializeField] private bool _forceFlip;
		[SerializeField] private bool _clearOnNullAnim;

		private int _currentFrameId;
		private OrientedMsAnimation _current;
		private OrientedMsAnimation _loopFallback;
		private OrientedMsAnimation _playOnce;

		private Action _onTick;
		/// <summary>
		/// Cached so every Register call reuses one delegate instance instead of allocating a new
		/// one.
		/// </summary>
		private Action OnTickAction => _onTick ??= OnTick;
		private bool _hasPrefabInstantiateOperation;
		private AsyncOperationHandle<GameObject> _prefabInstantiateOperation;

		public SpriteRenderer Renderer => _renderer;
		public bool PlayingLoop => IsPlaying && _current == _loopFallback;
		public OrientedMsAnimation Current => _current;
		public bool IsPlaying => _current != null;

		/// <summary>
		/// Unregisters the tick, releases the prefab and clears the animations.
		/// </summary>
		private void OnDestroy()
		{
			Register(false);
			ReleasePrefab();
			_current = default;
			_loopFallback = default;
			_playOnce = default;
		}

		/// <summary>
		/// Registers the callback for the tick.
		/// </summary>
		/// <param name="toggle">Is the callback registered ?</param>
		private void Register(bool toggle)
		{
			Tick.Register(OnTickAction, toggle);
		}

		/// <summary>
		/// Called by the tick.
		/// </summary>
		private void OnTick()
		{
			// Stops ticking once this component or its renderer reports null, so the tick no
			// longer calls into it.
			if (this.IsNull() || _renderer.IsNull())
			{
				Register(false);
				return;
			}

			if (_current == null || _current.Sprites.IsNullOrEmpty()) return;

			_currentFrameId++;
			if (_currentFrameId >= _current.Sprites.Count)
			{
				// Past the last frame, play restarts on the loop fallback at frame 0. A loop
				// restarts itself this way and a one-shot returns to the loop. The current flipX
				// is kept.
				PlayAnim(_loopFallback, true, _renderer.flipX);
				return;
			}
			_renderer.sprite = _current.Sprites[_currentFrameId];
		}

		public void SetPrefabInstantiateOperation(AsyncOperationHandle<GameObject> asyncOperationHandle)
		{
			_prefabInstantiateOperation = asyncOperationHandle;
			_hasPrefabInstantiateOperation = true;
		}

		/// <summary>
		/// Registers the tick.
		/// </summary>
		public void InitTick()
		{
			Register(true);
		}

		public void StopTick()
		{
			Register(false);
		}

		/// <summary>
		/// Play anim in a loop flipped.
		/// </summary>
		/// <param name="anim"></param>
		/// <param name="flip"></param>
		public void Loop(OrientedMsAnimation anim, bool flip)
		{
			PlayAnim(anim, true, flip);
		}
		
		/// <summary>
		/// Play anim in a loop flipped.
		/// </summary>
		/// <param name="anim"></param>
		/// <param name="flip"></param>
		public void Loop(OrientedMsAnimation anim, bool flip, bool randomiseFirstFrame)
		{
			Loop(anim, flip); 
			// The start frame is drawn from 0 to Sprites.Count - 1, so 6 sprites give 0 to 5.
			// SkipFrames(0) then shows that frame without advancing it.
			_currentFrameId = (anim == null || !randomiseFirstFrame) ? 0 : UnityEngine.Random.Range(0, anim.Sprites.Count);
			if (randomiseFirstFrame) SkipFrames(0);
		}

		/// <summary>
		/// Changes the animation in the player. The animation is played once then the current loop is used.
		/// </summary>
		/// <param name="anim"></param>
		/// <param name="flip">Flip the sprite or not.</param>
		public void PlayOnce(OrientedMsAnimation anim, bool flip)
		{
			// A null anim is ignored, so whatever is playing keeps playing.
			if (anim == null) return;
			PlayAnim(anim, false, flip);
		}

		/// <summary>
		/// A Coroutine version of PlayOnce.
		/// </summary>
		/// <param name="anim"></param>
		/// <param name="flip"></param>
		/// <returns></returns>
		public IEnumerator PlayRoutine(OrientedMsAnimation anim, bool flip)
		{
			PlayOnce(anim, flip);
			yield return WaitForCurrentChange(anim);
		}

		/// <summary>
		/// Clear the anim and the sprite.
		/// </summary>
		public void ClearAll()
		{
			CancelLoop();
			ClearCurrent();

			_renderer.sprite = null;
		}

		/// <summary>
		/// Clear the current loop.
		/// </summary>
		public void CancelLoop()
		{
			_loopFallback = null;
		}

		/// <summary>
		/// Clear the current sprite.
		/// </summary>
		public void ClearCurrent()
		{
			_current = null;
		}

		/// <summary>
		/// Replaces the Fallback.
		/// </summary>
		/// <param name="anim"></param>
		public void SetFallback(OrientedMsAnimation anim)
		{
			_loopFallback = anim;
		}

		/// <summary>
		/// Skips the specified amount of frames and replaces the sprite accordingly.
		/// </summary>
		/// <param name="framesCount"></param>
		public void SkipFrames(int framesCount)
		{
			if (_current is null) return;
			_currentFrameId += framesCount;
			if (_currentFrameId >= _current.Sprites.Count)
			{
				PlayAnim(_loopFallback, true, _renderer.flipX);
				return;
			}
			_renderer.sprite = _current.Sprites[_currentFrameId];
		}
		
		/// <summary>
		/// Limits to the specified amount of frames and replaces the sprite accordingly.
		/// </summary>
		/// <param name="framesCount"></param>
		public void LimiteFrames(int framesCount)
		{
			if (_current is null) return;
			// Only a frame still inside the limit is kept on screen. With a limit of 4, frame 2
			// stays shown, while frame 5 hands over to the loop fallback.
			if (_currentFrameId < framesCount)
			{
				_current.Sprites.RemoveOutstideRange(0, framesCount);
				_renderer.sprite = _current.Sprites[_currentFrameId];
				return;
			}
			PlayAnim(_loopFallback, true, _renderer.flipX);
		}

		public IEnumerator WaitForCurrentChange(OrientedMsAnimation anim)
		{
			// Ends when another animation replaces anim or once the loop is playing, so a one-shot
			// finishes when it hands over to the fallback. It ends at once for a null anim, or
			// when anim is already the loop fallback.
			while (anim != null && anim == Current && !PlayingLoop)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Copies the animation passed as parameter.
		/// </summary>
		/// <param name="other"></param>
		public void Copy(CharacterAnimPlayer other)
		{
			_currentFrameId = other._currentFrameId;
			_current = other._current;
			_loopFallback = other._loopFallback;
			_playOnce = other._playOnce;
			_renderer.flipX = other._renderer.flipX;
		}

		/// <summary>
		/// Gets the world rect of the renderer. If none exists, returns false.
		/// </summary>
		/// <param name="rect"></param>
		/// <returns></returns>
		public bool TryGetWorldRect(out Rect rect)
		{
			return _renderer.TryGetWorldRect(out rect);
		}

		private void ReleasePrefab()
		{
			// The flag makes the handle release at most once.
			if (_hasPrefabInstantiateOperation)
			{
				Addressables.ReleaseInstance(_prefabInstantiateOperation);
				_hasPrefabInstantiateOperation = false;
			}
		}

		private void PlayAnim(OrientedMsAnimation anim, bool loop, bool flip)
		{
			if (loop)
			{
				_loopFallback = anim;
			}
			else
			{
				_playOnce = anim;
			}

			// _forceFlip overrides the caller's flip.
			if (_forceFlip) flip = true;

			_renderer.flipX = flip;
			_currentFrameId = 0;
			_current = anim;

			if (_current != null && !_current.Sprites.IsNullOrEmpty())
			{
				_renderer.sprite = _current.Sprites.SafeGet(0);
				return;
			}

			// For a null or empty anim the last sprite stays visible, unless clearing is enabled
			// and no loop fallback remains.
			if (_clearOnNullAnim && _loopFallback == null)
			{
				_renderer.sprite = null;
			}
		}
	}
}
