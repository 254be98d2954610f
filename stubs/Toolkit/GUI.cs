// Stand-in for the studio toolkit's Rentetor.Tools.GUI: the item interfaces, the selectable views, lists and selectors, buttons and fades.
using System;
using UnityEngine;

namespace Rentetor.Tools.GUI
{
	public interface ISelectable
	{
		Sprite Sprite { get; }
		string DisplayName { get; }
	}

	public interface IUpdateable
	{
		void RegisterUpdateCallback(Action callback, bool toggle);
		void CallUpdateCallback();
	}
}

namespace Rentetor.Tools.Tables
{
	public interface IUniqueId
	{
		string UniqueId { get; }
	}
}
