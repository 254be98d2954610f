namespace Rentetor.ValleLia.Abilities
{
	/// <summary> An ability being shown, with the context it is shown in. </summary>
	public class AbilityContext
	{
		public Ability ability;
	}
}
