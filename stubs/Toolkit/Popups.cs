// Stand-in for the studio toolkit's popups (Rentetor.Tools.GUI.Popups): the trigger, a popup's items and the pooled modules that show them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rentetor.Tools.GUI.Popups
{
	public enum EItemType { Text, Animation }

	public class DescriptionItem
	{
		public EItemType type;
		public string content;
	}

	/// <summary> The content of a popup, as an ordered list of items. </summary>
	public class Description
	{
		private readonly List<DescriptionItem> _items = new();

		public IReadOnlyList<DescriptionItem> Items => _items;

		public void AddItem(EItemType type, string content) => _items.Add(new DescriptionItem { type = type, content = content });
	}

	/// <summary> A pooled widget that shows one item of a popup. </summary>
	public abstract class DescriptionModule : MonoBehaviour
	{
		public abstract void Process(DescriptionItem descriptionItem);

		public virtual void ResetElement() { }

		protected virtual void OnDisable() { }
	}

	/// <summary> Shows, in a popup, a module for each item of the description that it takes. </summary>
	public abstract class DescriptionModulePooler<TModule, TPooler> : ScriptableObject where TModule : DescriptionModule where TPooler : BehaviourPooler<TModule>
	{
		[SerializeField] private TPooler _pooler;

		private readonly List<TModule> _shown = new();

		protected abstract bool Process(DescriptionItem descriptionItem);

		/// <summary> The popup opening: a module under the popup for each item this fetcher takes. </summary>
		public void Show(Description description, Transform popup)
		{
			foreach (var item in description.Items)
			{
				if (!Process(item)) continue;
				var module = _pooler.Get(popup);
				module.Process(item);
				_shown.Add(module);
			}
		}

		/// <summary> The popup closing: its modules are reset and given back. </summary>
		public void Hide()
		{
			foreach (var module in _shown)
			{
				module.ResetElement();
				_pooler.Release(module);
			}
			_shown.Clear();
		}
	}

	/// <summary> Reports true when its popup opens and false when it closes. </summary>
	public class PopupTrigger : MonoBehaviour
	{
		private Action<bool> _onTrigger;

		public void Listen(Action<bool> callback, bool toggle)
		{
			if (toggle) _onTrigger += callback;
			else _onTrigger -= callback;
		}

		/// <summary> The popup system opening or closing the popup. </summary>
		public void Trigger(bool open) => _onTrigger?.Invoke(open);
	}
}
