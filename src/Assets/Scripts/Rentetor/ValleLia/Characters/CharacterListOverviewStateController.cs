/*
 * While active, steps a CharacterReference through a CharacterList, advancing every _cycleDelay
 * seconds and wrapping at the end. Activate resets the reference, shows the next sheet and
 * restarts the timer. If anything else changes the reference, cycling stops until the next
 * Activate. _ignoreCallback is raised around the controller's own writes so they do not count as
 * outside changes.
 */
using System;
using Rentetor.Tools.Extensions;
using Rentetor.Tools.FSM;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters
{
	internal class CharacterListOverviewStateController : StateController
	{
		[SerializeField] private CharacterReference _reference;
		[SerializeField] private CharacterList _list;
		[SerializeField] private FloatValueRef _cycleDelay;
		[SerializeField] private BoolValueRef _stopIfExternalChange;

		private float _timer;
		private bool _isCycling;
		private bool _ignoreCallback;

		private Action _onReferenceChangeCallback;

		private Action OnReferenceChangeCallback => _onReferenceChangeCallback ??= OnReferenceChange;

		protected override void Activate()
		{
			_reference.Safe().Reset();
			CycleNext();

			_isCycling = true;
			_timer = 0;
		}
		
		protected override void AdditionalRegister(bool toggle)
		{
			base.AdditionalRegister(toggle);
			_reference.Listen(this, OnReferenceChangeCallback, toggle);
		}

		protected override void CleanUp()
		{
		}

		protected override void Deactivate()
		{
		}

		protected override void UpdateController()
		{
			base.UpdateController();

			if (!_isCycling) return;
			_timer += Time.deltaTime;
			// The timer restarts only after a step, so each step is at least one full delay after
			// the last.
			if (_timer < _cycleDelay) return;

			_timer = 0;
			CycleNext();
		}

		private void CycleNext()
		{
			var list = _list.SafeGetValue();
			if (list.IsNullOrEmpty()) return;
			var current = _reference.SafeGetObject();
			var index = list.IndexOf(current);

			_ignoreCallback = true;
			try
			{
				// When the current sheet is not in the list, for example null after a reset,
				// cycling starts from the first sheet.
				if (index < 0)
				{
					_reference.SafeSetObject(list.First());
					return;
				}

				// For example, with 3 sheets and index 2, (2 + 1) mod 3 is 0, so the reference
				// wraps back to the first sheet.
				var nextId = (index + 1).PositiveModulo(list.Count);
				var next = list.SafeGetWithDefault(nextId);
				_reference.SafeSetObject(next);
			}
			finally
			{
				// The finally block clears the flag even after the early return or an exception.
				_ignoreCallback = false;
			}
		}

		private void OnReferenceChange()
		{
			// Only a change that arrives while the flag is down stops cycling.
			if (_ignoreCallback) return;
			_isCycling = false;
		}
	}
}
