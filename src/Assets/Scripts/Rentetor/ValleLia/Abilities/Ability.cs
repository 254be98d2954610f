using UnityEngine;

namespace Rentetor.ValleLia.Abilities
{
	/// <summary> The definition of one ability. </summary>
	[CreateAssetMenu(fileName = "Ability", menuName = "ValleLia/Abilities/Ability")]
	public class Ability : RentetorScriptableObject
	{
		public string UniqueId => name;
	}
}
