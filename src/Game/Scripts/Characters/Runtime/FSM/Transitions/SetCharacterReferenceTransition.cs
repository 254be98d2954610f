/*
 * Transition step that copies the object of one character reference into another when run, with
 * two flags that can cancel the copy.
 */
using Rentetor.Tools.FSM;
using System.Collections;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters
{
    public class SetCharacterReferenceTransition : TransitionView
    {
        [SerializeField] private CharacterReference _from;
        [SerializeField] private BoolValueRef _fromNotNullOnly;
        [SerializeField] private CharacterReference _to;
        [SerializeField] private BoolValueRef _toNotNullOnly;

        protected override IEnumerator GetRun()
        {
            // When set, the copy only replaces an already filled target, so an empty target stays
            // empty.
            if (_toNotNullOnly.SafeGetOrDefault() && _to.SafeGetObject().IsNull()) yield break;

            var from = _from.SafeGetObject();
            // When set, an empty source is skipped instead of clearing the target.
            if (_fromNotNullOnly.SafeGetOrDefault() && from.IsNull()) yield break;

            _to.SafeSetObject(from);
        }
    }
}
