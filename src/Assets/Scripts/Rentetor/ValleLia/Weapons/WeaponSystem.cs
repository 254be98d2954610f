using UnityEngine;

namespace Rentetor.ValleLia.Weapons
{
	/// <summary> A weapon family (bow, sword...): masteries and slot rules are stated per family. </summary>
	[CreateAssetMenu(fileName = "WeaponSystem", menuName = "ValleLia/Weapons/WeaponSystem")]
	public class WeaponSystem : RentetorScriptableObject
	{
	}
}
