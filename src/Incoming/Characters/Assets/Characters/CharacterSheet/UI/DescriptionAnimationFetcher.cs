/*
 * Provides pooled animation modules for description items. The scriptable object accepts only
 * items that have an animation, and DAPooler supplies the module instances through the base
 * pooler.
 */
using System;
using Rentetor.Tools;
using Rentetor.Tools.GUI.Popups;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    [Serializable]
    internal class DAPooler : BehaviourPooler<DescriptionAnimationModule>
    {
        public DAPooler(int initialCount) : base(initialCount) { }
    }

    [CreateAssetMenu(fileName = "DescriptionAnimationFetcher", menuName = "ValleLia/TacticMap/UI/DescriptionAnimationFetcher")]
    internal class DescriptionAnimationFetcher : DescriptionModulePooler<DescriptionAnimationModule, DAPooler>
    {
        /// <summary>
        /// Only the success flag matters here; the animation outputs are thrown away.
        /// </summary>
        protected override bool Process(DescriptionItem descriptionItem) { return descriptionItem.TryGetAnimation(out _, out _); }
    }
}
