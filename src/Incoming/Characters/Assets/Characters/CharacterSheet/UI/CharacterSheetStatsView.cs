/*
 * Shows one statistic of a character sheet as an integer. It looks up the value in a
 * CharacterStatTable and writes it to an IntTarget. It refreshes when the table reports an update,
 * through a callback added and removed in AdditionnalRegister.
 */
using Rentetor.Tools;
using Rentetor.Tools.Stats;
using Rentetor.Tools.ValueTarget;
using UnityEngine;

namespace Rentetor.ValleLia.Characters.UI
{
    internal class CharacterSheetStatsView : CharacterSheetUiElement
    {
        [SerializeField]
        private CharacterStatTable _stats;

        [SerializeField]
        private StatisticUI _statRef;

        [SerializeField]
        private Statistic _stat;

        [SerializeField]
        private IntTarget _target;

        #region CALLBACKS

        private System.Action _onStatChangeCallback;
        /// <summary>
        /// The delegate is cached so the same instance is used to add and to remove the table
        /// callback.
        /// </summary>
        private System.Action OnStatChangeCallback => _onStatChangeCallback ??= OnStatChange;

        #endregion

        protected override void AdditionnalRegister(bool register)
        {
            base.AdditionnalRegister(register);
            _stats.RegisterUpdateCallback(OnStatChangeCallback, register);
        }

        protected override void SetUp(CharacterSheet sheet)
        {
            // A StatisticUI reference, when assigned, takes precedence over the directly
            // serialized statistic.
            var stat = _statRef ? _statRef.GetInstance() : _stat;
            // The result of the lookup is ignored, so on failure the target receives whatever
            // value the out parameter holds.
            _stats.TryGetStat(sheet, stat, out var value);
            _target.SafeSetValue(value);
        }

        private void OnStatChange() { SetUp(Current); }
    }
}
