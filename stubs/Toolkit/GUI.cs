// Stand-in for the studio toolkit's Rentetor.Tools.GUI: the item interfaces, the selectable views, lists and selectors, buttons and fades.
using System;
using System.Collections.Generic;
using Rentetor.Tools.References;
using UnityEngine;
using Values;

namespace Rentetor.Tools.GUI
{
	public interface ISelectable { }

	public interface IUpdateable
	{
		void RegisterUpdateCallback(Action callback, bool toggle);
	}

	/// <summary> Shows an instance: pushes it to its elements, again when it reports an update, and follows its reference when one is set. </summary>
	public class SelectableUI<T, TRef, TElement> : MonoBehaviour where T : class where TRef : Reference<T> where TElement : SelectableUiElement<T>
	{
		[SerializeField] private TRef _reference;
		[SerializeField] private List<SelectableUiElement<T>> _elements;

		private T _instance;
		private IUpdateable _watched;

		public T GetInstance() => _instance;

		public void SetInstance(T instance)
		{
			_instance = instance;
			if (isActiveAndEnabled) Watch(instance as IUpdateable);
			Push();
		}

		private void OnEnable()
		{
			if (_reference)
			{
				_reference.Listen(this, OnReferenceChange, true);
				_instance = _reference.Object;
			}
			Watch(_instance as IUpdateable);
			Push();
		}

		private void OnDisable()
		{
			if (_reference) _reference.Listen(this, OnReferenceChange, false);
			Watch(null);
		}

		private void Watch(IUpdateable instance)
		{
			_watched?.RegisterUpdateCallback(Push, false);
			_watched = instance;
			_watched?.RegisterUpdateCallback(Push, true);
		}

		private void OnReferenceChange() => SetInstance(_reference.Object);

		private void Push()
		{
			foreach (var element in _elements) element.SetInstance(_instance);
		}
	}

	public abstract class SelectableUiElement<T> : MonoBehaviour
	{
		protected T Current { get; private set; }

		protected abstract void SetUp(T instance);

		protected virtual void AdditionnalRegister(bool register) { }

		internal void SetInstance(T instance)
		{
			Current = instance;
			if (isActiveAndEnabled) SetUp(instance);
		}

		private void OnEnable()
		{
			AdditionnalRegister(true);
			SetUp(Current);
		}

		private void OnDisable() => AdditionnalRegister(false);
	}

	/// <summary> Relays the instance of the view it belongs to into its target view. </summary>
	public class SelectableUIBride<T, TRef, TElement, TUI> : SelectableUiElement<T>
		where T : class where TRef : Reference<T> where TElement : SelectableUiElement<T> where TUI : SelectableUI<T, TRef, TElement>
	{
		[SerializeField] private TUI _target;

		protected override void SetUp(T instance) => _target.Safe()?.SetInstance(instance);
	}

	/// <summary> One row of a list: its item is set by the list, and a click reports it when it can be selected. </summary>
	public class SelectorItem<T> : MonoBehaviour
	{
		[SerializeField] private LButton _button;

		protected T _item;
		private bool _canBeSelected;
		internal Action<T> Clicked;

		public T Item => _item;

		internal void SetItem(T item)
		{
			_item = item;
			OnUpdated();
		}

		protected virtual void OnUpdated() => SetCanBeSelected();

		protected virtual bool CheckCanBeSelected() => _item != null;

		protected void SetCanBeSelected() => _canBeSelected = CheckCanBeSelected();

		private void OnEnable() => _button.Safe()?.Listen(OnClick, true);

		private void OnDisable() => _button.Safe()?.Listen(OnClick, false);

		private void OnClick()
		{
			if (_canBeSelected) Clicked?.Invoke(_item);
		}
	}

	/// <summary> A row of a list that shows its item in its view. </summary>
	public class UIControllerItem<T, TRef, TElement, TUI> : SelectorItem<T>
		where T : class where TRef : Reference<T> where TElement : SelectableUiElement<T> where TUI : SelectableUI<T, TRef, TElement>
	{
		[SerializeField] private TUI _ui;

		protected override void OnUpdated()
		{
			base.OnUpdated();
			_ui.Safe()?.SetInstance(_item);
		}
	}

	/// <summary> One row per element of its list, from its pooler, with separators between rows; rebuilt when the list changes. </summary>
	public abstract class ListUIController<T, TItem> : MonoBehaviour where TItem : SelectorItem<T>
	{
		private readonly List<TItem> _rows = new();
		private readonly List<PoolableTransform> _separators = new();

		protected abstract ListValue<T> DataSource { get; }
		protected abstract Pooler<TItem> Pooler { get; }
		protected abstract bool UseSeparator { get; }
		protected abstract Pooler<PoolableTransform> PoolerSeparator { get; }

		protected virtual void OnClick(T item) { }

		private void OnEnable()
		{
			DataSource.Listen(this, Build, true);
			Build();
		}

		private void OnDisable()
		{
			DataSource.Listen(this, Build, false);
			Release();
		}

		private void Build()
		{
			Release();
			foreach (var item in DataSource.GetValue)
			{
				if (UseSeparator && _rows.Count > 0) _separators.Add(PoolerSeparator.Get(transform));
				var row = Pooler.Get(transform);
				row.Clicked = OnClick;
				_rows.Add(row);
				row.SetItem(item);
			}
		}

		private void Release()
		{
			foreach (var row in _rows) Pooler.Release(row);
			foreach (var separator in _separators) PoolerSeparator.Release(separator);
			_rows.Clear();
			_separators.Clear();
		}
	}

	/// <summary> A list whose clicked row's item becomes the selected item. </summary>
	public abstract class Selector<T, TItem> : ListUIController<T, TItem> where TItem : SelectorItem<T>
	{
		protected abstract Reference<T> SelectedItem { get; }

		protected override void OnClick(T item) => SelectedItem.SafeSetObject(item);
	}

	public class LButton : MonoBehaviour
	{
		private Action _onClick;

		public void Listen(Action callback, bool toggle)
		{
			if (toggle) _onClick += callback;
			else _onClick -= callback;
		}

		/// <summary> Not a member of the studio's button: the host's click. </summary>
		public void Click() => _onClick?.Invoke();
	}

	/// <summary> Fades a group in or out; the stand-in keeps whether it is shown. </summary>
	public class CanvasFade : MonoBehaviour
	{
		public bool Visible { get; private set; }

		public void Fade(bool visible) => Visible = visible;
	}

	public static class GuiExtensions
	{
		public static void SafeFade(this CanvasFade fade, bool visible)
		{
			if (fade) fade.Fade(visible);
		}
	}

	/// <summary> A list asset with the controller and the selector that show it. </summary>
	[Serializable]
	public class ListControllerWrapper<T, TList, TController, TSelector> where TList : ListValue<T> { }
}

namespace Rentetor.Tools
{
	/// <summary> Instances of a prefab, lent under a parent and taken back. </summary>
	[Serializable]
	public abstract class Pooler<T> where T : Component
	{
		[SerializeField] private T _prefab;

		private List<T> _free;

		public T Prefab => _prefab;

		public T Get(Transform parent)
		{
			_free ??= new List<T>();
			T instance = _free.Count > 0 ? _free[^1] : UnityEngine.Object.Instantiate(_prefab, parent);
			_free.Remove(instance);
			instance.transform.SetParent(parent);
			instance.gameObject.SetActive(true);
			return instance;
		}

		public void Release(T instance)
		{
			instance.gameObject.SetActive(false);
			(_free ??= new List<T>()).Add(instance);
		}
	}

	[Serializable]
	public class BehaviourPooler<T> : Pooler<T> where T : Component
	{
		protected BehaviourPooler(int count) { }
	}

	[Serializable]
	public class TransformPooler : Pooler<PoolableTransform> { }

	public class PoolableTransform : MonoBehaviour { }

	/// <summary> A text on screen; the stand-in keeps the text it shows. </summary>
	public class RentetorText : MonoBehaviour
	{
		public string text { get; private set; }

		public void SetText(string value) => text = value;
	}
}
