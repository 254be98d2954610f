using UnityEngine;

namespace Rentetor.ValleLia.Weapons
{
	/// <summary> One weapon, of a weapon family. </summary>
	[CreateAssetMenu(fileName = "WeaponSheet", menuName = "ValleLia/Weapons/WeaponSheet")]
	public class WeaponSheet : RentetorScriptableObject
	{
		[SerializeField] private WeaponSystem _system;

		public WeaponSystem System => _system;
	}
}
