/*
 * Pooled record of one level-up choice: an ability, its pool and an override flag, all cleared by
 * ResetElement for reuse.
 */
using Rentetor.ValleLia.Abilities;
using Rentetor.Tools;

namespace Rentetor.ValleLia.Characters
{
    public class LevelUpPick : IPoolable
    {
        public Ability ability;
        public AbilityPool pool;
        public bool isOverride;

        public void Prepare() { }

        public void ResetElement()
        {
            ability = null;
            pool = null;
            isOverride = false;
        }
    }
}
