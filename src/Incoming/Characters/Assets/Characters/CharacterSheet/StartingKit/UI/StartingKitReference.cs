/*
 * Declares an asset that holds a single starting kit as a reference, which the selector uses to
 * store the current selection.
 */
using Rentetor.Tools.References;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    [CreateAssetMenu(fileName = "StartingKit.reference.asset", menuName = "ValleLia/Characters/StartingKit/StartingKitReference")]
    public class StartingKitReference : Reference<StartingKit> { }
}
