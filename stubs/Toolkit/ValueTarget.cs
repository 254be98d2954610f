// Stand-in for the studio toolkit's Rentetor.Tools.ValueTarget: sinks that a view sets and the screen shows; they keep the last value set.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.ValueTarget
{
	public abstract class ValueTarget<T> : MonoBehaviour
	{
		public T Value { get; private set; }

		public virtual void SetValue(T value) => Value = value;
	}

	public class BoolTarget : ValueTarget<bool> { }

	public class IntTarget : ValueTarget<int> { }

	public class SpriteTarget : ValueTarget<Sprite> { }

	/// <summary> A bool target (such as "is hovered") that tells its listeners when its value changes. </summary>
	public class BoolTargetGetter : BoolTarget
	{
		private Action<bool> _onChange;

		public override void SetValue(bool value)
		{
			if (value == Value) return;
			base.SetValue(value);
			_onChange?.Invoke(value);
		}

		public void Register(UnityEngine.Object owner, Action<bool> callback, bool toggle)
		{
			if (toggle) _onChange += callback;
			else _onChange -= callback;
		}
	}

	/// <summary> An index target that hands the item at that index of its list to its view. </summary>
	public abstract class IntTargetItemFromList<T> : IntTarget
	{
		protected abstract IList<T> GetList();
		protected abstract void UpdateTarget(T value);
		protected virtual void OnAfterOnEnable() { }
		protected virtual void OnBeforeOnDisable() { }

		public override void SetValue(int value)
		{
			base.SetValue(value);
			OnValueChanged();
		}

		protected void OnValueChanged() => UpdateTarget(GetList().SafeGet(Value));

		private void OnEnable()
		{
			OnValueChanged();
			OnAfterOnEnable();
		}

		private void OnDisable() => OnBeforeOnDisable();
	}

	public static class ValueTargetExtensions
	{
		public static void SafeSetValue<T>(this ValueTarget<T> target, T value)
		{
			if (target) target.SetValue(value);
		}

		public static void SafeSetValueIfChange<T>(this ValueTarget<T> target, T value)
		{
			if (target && !EqualityComparer<T>.Default.Equals(target.Value, value)) target.SetValue(value);
		}

		public static bool SafeGetValue(this BoolTargetGetter getter, bool defaultValue) => getter ? getter.Value : defaultValue;
	}
}
