// Stand-in for the studio toolkit's Rentetor.Tools.References: an asset holding the current object shared between components.
using System;
using UnityEngine;

namespace Rentetor.Tools.References
{
	public class Reference<T> : ScriptableObject
	{
		private T _object;
		private Action _onChange;

		public T Object => _object;

		public void SetObject(T obj)
		{
			_object = obj;
			_onChange?.Invoke();
		}

		/// <summary> Makes obj current, or, when toggle is false, clears the reference only while it holds obj. </summary>
		public void RegisterObject(T obj, bool toggle)
		{
			if (toggle) SetObject(obj);
			else if (Equals(_object, obj)) SetObject(default);
		}

		public void Reset() => SetObject(default);

		public void Listen(UnityEngine.Object owner, Action callback, bool toggle)
		{
			if (toggle) _onChange += callback;
			else _onChange -= callback;
		}

		public void Register(UnityEngine.Object owner, Action callback, bool toggle) => Listen(owner, callback, toggle);
	}

	public class RectTransformReference : Reference<RectTransform> { }
}
