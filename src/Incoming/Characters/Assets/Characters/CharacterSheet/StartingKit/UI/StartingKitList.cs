/*
 * Declares an asset holding a list of starting kits, which the list controller and selector read
 * as their data source.
 */
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters.UI
{
    [CreateAssetMenu(fileName = "StartingKit.list.asset", menuName = "ValleLia/Characters/StartingKit/StartingKitList")]
    public class StartingKitList : ListValue<StartingKit> { }
}
