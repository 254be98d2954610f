/*
 * Declares a bridge component that ties starting kit data, its reference asset, its UI elements
 * and its UI view together through the shared selectable UI bridge base.
 */
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    [AddComponentMenu("ValleLia/Characters/StartingKit/StartingKitBridge")]
    internal class StartingKitBridge : SelectableUIBride<StartingKit, StartingKitReference, StartingKitUiElement, StartingKitUI> { }
}
