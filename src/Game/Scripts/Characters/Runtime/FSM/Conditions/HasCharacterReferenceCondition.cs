/*
 * Condition asset that holds only while its character reference is assigned and currently points
 * to an object.
 */
using Rentetor.Tools.FSM;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{
    [CreateAssetMenu(fileName = "HasCharacterReferenceCondition", menuName = "ValleLia/Characters/HasCharacterReferenceCondition")]
    public class HasCharacterReferenceCondition : FsmCondition
    {
        #region Serialized fields

        [SerializeField] private CharacterReference _reference;

        #endregion

        #region Public methods

        /// <summary>
        /// Checks the reference before its Object, so an unassigned field yields false.
        /// </summary>
        public override bool IsValid() { return _reference != null && _reference.Object != null; }

        #endregion
    }
}
