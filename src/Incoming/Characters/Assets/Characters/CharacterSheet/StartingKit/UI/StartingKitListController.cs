/*
 * Fills a pooled UI list with controller items, one for each starting kit in the serialized
 * StartingKitList asset. The base ListUIController gets the items from DataSource and the
 * instances from Pooler. It takes separators from PoolerSeparator only when UseSeparator is true.
 * The wrapper type groups the kit type, list asset, controller and selector, so all four can be
 * configured as one serializable field.
 */
using System;
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters.UI
{
    [AddComponentMenu("ValleLia/Characters/StartingKit/StartingKitListController")]
    public class StartingKitListController : ListUIController<StartingKit, StartingKitControllerItem>
    {
        [SerializeField]
        private StartingKitList         _entries;
        [SerializeField]
        private ControllerItemPooler    _pooler;
        [SerializeField]
        private TransformPooler         _separatorPooler;

        protected override ListValue<StartingKit>     DataSource    => _entries;
        protected override Pooler<StartingKitControllerItem>  Pooler        => _pooler;
        
        protected override Pooler<PoolableTransform> PoolerSeparator  => _separatorPooler;

        /// <summary>
        /// Separators are turned on only by assigning a separator pooler that has a prefab, so a
        /// null pooler or a missing prefab both turn them off.
        /// </summary>
        protected override bool UseSeparator => _separatorPooler?.Prefab != null;

        [Serializable]
        private class ControllerItemPooler : BehaviourPooler<StartingKitControllerItem>
        {
            /// <summary>
            /// The pooler is built by serialization from the inspector field, so this constructor
            /// only passes the initial count on to the base pooler.
            /// </summary>
            private ControllerItemPooler(int count)
                :base(count) { }
        }
    }

    [Serializable]
    public class StartingKitListControllerWrapper : ListControllerWrapper<StartingKit,
                                                                          StartingKitList,
                                                                          StartingKitListController,
                                                                          StartingKitSelector> { }
}
