using Rentetor.Tools.GUI;
using Rentetor.Tools.References;

namespace Rentetor.ValleLia.Weapons.UI
{
	/// <summary> Shows a weapon family and hands it to its elements. </summary>
	public class WeaponSystemUI : SelectableUI<WeaponSystem, Reference<WeaponSystem>, SelectableUiElement<WeaponSystem>> { }
}
