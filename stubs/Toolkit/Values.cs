// Stand-in for the studio toolkit's Values: value assets that notify their listeners, and fields that hold a constant or such an asset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Values
{
	public abstract class Value<T> : ScriptableObject
	{
		[SerializeField] protected T _value;

		private Action _onChange;

		public T GetValue => _value;

		public void SetValue(T value)
		{
			_value = value;
			_onChange?.Invoke();
		}

		public void Listen(UnityEngine.Object owner, Action callback, bool toggle)
		{
			if (toggle) _onChange += callback;
			else _onChange -= callback;
		}

		public static implicit operator T(Value<T> value) => value.GetValue;
	}

	public class FloatValue : Value<float> { }

	public class BoolValue : Value<bool> { }

	public class IntValue : Value<int> { }

	public class ListValue<T> : Value<List<T>> { }

	/// <summary> The asset's value when an asset is set, else the constant. </summary>
	[Serializable]
	public class ValueReference<TValue, TAsset> where TAsset : Value<TValue>
	{
		[SerializeField] private TValue _constant;
		[SerializeField] private TAsset _asset;

		public ValueReference(TValue value) { _constant = value; }

		public TValue Value => _asset ? _asset.GetValue : _constant;

		public static implicit operator TValue(ValueReference<TValue, TAsset> reference) => reference.Value;
	}

	[Serializable]
	public class FloatValueRef : ValueReference<float, FloatValue>
	{
		public FloatValueRef(float defaultValue) : base(defaultValue) { }
	}

	[Serializable]
	public class BoolValueRef : ValueReference<bool, BoolValue>
	{
		public BoolValueRef(bool defaultValue) : base(defaultValue) { }
	}

	[Serializable]
	public class IntValueRef : ValueReference<int, IntValue>
	{
		public IntValueRef(int defaultValue) : base(defaultValue) { }
	}

	public static class ValuesExtensions
	{
		public static T SafeGetValue<T>(this Value<T> value) => value ? value.GetValue : default;

		public static TValue SafeGetOrDefault<TValue, TAsset>(this ValueReference<TValue, TAsset> reference) where TAsset : Value<TValue> =>
			reference != null ? reference.Value : default;
	}
}
