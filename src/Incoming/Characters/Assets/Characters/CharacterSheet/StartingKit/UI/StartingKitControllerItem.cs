/*
 * Declares the list controller item component that shows one starting kit, with all of its
 * behaviour inherited from UIControllerItem.
 */
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    [AddComponentMenu("ValleLia/Characters/StartingKit/StartingKitControllerItem")]
    public class StartingKitControllerItem : UIControllerItem<StartingKit, StartingKitReference, StartingKitUiElement, StartingKitUI> { }
}
