using UnityEngine;

namespace Rentetor.ValleLia.Characteristics
{
	/// <summary> Names one statistic of a unit (health, movement...). </summary>
	[CreateAssetMenu(fileName = "Characteristic", menuName = "ValleLia/Characteristics/Characteristic")]
	public class Characteristic : RentetorScriptableObject
	{
	}
}
