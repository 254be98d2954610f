using UnityEngine;

namespace Rentetor.ValleLia.Weapons.Descriptions
{
	/// <summary> Writes the name of a weapon family for the screens. </summary>
	[CreateAssetMenu(fileName = "WeaponSystemDescriptor", menuName = "ValleLia/Weapons/WeaponSystemDescriptor")]
	public class WeaponSystemDescriptor : RentetorScriptableObject
	{
		public string Contextualize(WeaponSystem system) => system.EditorName;
	}
}
