/*
 * Makes each selector item pass its current starting kit to an optional StartingKitUI view
 * whenever the item is updated.
 */
using Rentetor.Tools.GUI;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    [AddComponentMenu("ValleLia/Characters/StartingKit/StartingKitSelectorItem")]
    public class StartingKitSelectorItem : SelectorItem<StartingKit>
    {
        [SerializeField]
        private StartingKitUI _view;

        protected override void OnUpdated()
        {
            // The base update runs first so that _item holds the new kit before the view is
            // refreshed.
            base.OnUpdated();
            
            if (_view)
                _view.SetInstance(_item);
        }
    }
}
