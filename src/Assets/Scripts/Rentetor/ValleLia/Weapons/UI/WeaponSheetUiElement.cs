using Rentetor.Tools.GUI;

namespace Rentetor.ValleLia.Weapons.UI
{
	/// <summary> The base of the views on a weapon card. </summary>
	public abstract class WeaponSheetUiElement : SelectableUiElement<WeaponSheet> { }
}
