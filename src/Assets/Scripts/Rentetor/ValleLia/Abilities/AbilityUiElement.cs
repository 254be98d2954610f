using Rentetor.Tools.GUI;

namespace Rentetor.ValleLia.Abilities
{
	/// <summary> The base of the views that show one aspect of an ability on an ability card. </summary>
	public abstract class AbilityUiElement : SelectableUiElement<AbilityContext> { }
}
