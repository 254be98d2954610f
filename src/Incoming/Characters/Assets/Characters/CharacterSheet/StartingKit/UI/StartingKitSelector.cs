/*
 * Shows the starting kits of a StartingKitList asset as pooled selector items and writes the
 * chosen kit into a StartingKitReference asset. The base Selector reads the entries from
 * DataSource, records the choice through SelectedItem and gets items from Pooler. It takes
 * separator transforms from PoolerSeparator only when UseSeparator is true.
 */
using System;
using Rentetor.Tools;
using Rentetor.Tools.GUI;
using Rentetor.Tools.References;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters.UI
{
    [AddComponentMenu("ValleLia/Characters/StartingKit/StartingKitSelector")]
    public class StartingKitSelector : Selector<StartingKit, StartingKitSelectorItem>
    {
        [SerializeField]
        private StartingKitReference    _selected;
        [SerializeField]
        private StartingKitList         _entries;
        [SerializeField]
        private SelectorItemPooler      _pooler;
        [SerializeField]
        private TransformPooler        _separatorPooler;

        protected override ListValue<StartingKit>     DataSource    => _entries;
        protected override Reference<StartingKit>     SelectedItem  => _selected;
        protected override Pooler<StartingKitSelectorItem>  Pooler        => _pooler;
        
        protected override Pooler<PoolableTransform>  PoolerSeparator  => _separatorPooler;

        /// <summary>
        /// Separators need both a pooler and a prefab on it, so leaving either one unset turns them
        /// off.
        /// </summary>
        protected override bool UseSeparator => _separatorPooler?.Prefab != null;

        [Serializable]
        private class SelectorItemPooler : BehaviourPooler<StartingKitSelectorItem>
        {
            private SelectorItemPooler(int count)
                :base(count) { }
        }
    }
}
