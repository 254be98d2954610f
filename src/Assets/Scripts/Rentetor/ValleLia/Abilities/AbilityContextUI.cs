using Rentetor.Tools.GUI;
using Rentetor.Tools.References;

namespace Rentetor.ValleLia.Abilities
{
	/// <summary> An ability card: shows an ability and hands it to its elements. </summary>
	public class AbilityContextUI : SelectableUI<AbilityContext, Reference<AbilityContext>, AbilityUiElement> { }
}
