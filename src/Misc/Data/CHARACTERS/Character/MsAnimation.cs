/*
 * Serializable animation data: a named animation holds orientation variants, and each variant
 * holds a list of sprites whose count gives its length in ticks. The lists are created on first
 * access through their properties, so an instance whose list was never set still works.
 */
using System.Collections.Generic;
using Rentetor.Tools;
using UnityEngine;

namespace Rentetor.ValleLia.Characters
{

    [System.Serializable]
    public class MsAnimation
    {
        [SerializeField] private string _anim;
        [SerializeField] private List<OrientedMsAnimation> _orientedAnims;

        public MsAnimation(string name) {
            _anim = name;
        }

        public string AnimName => _anim;
        public List<OrientedMsAnimation> OrientedAnims => _orientedAnims ??= new(2);

        /// <summary>
        /// Matches orientations by exact string equality and keeps the first match.
        /// </summary>
        public OrientedMsAnimation GetOrientedAnim(string orientation, bool fallbackOrientation) {
            OrientedMsAnimation orientedAnim = null;
            foreach (var anim in OrientedAnims) {
                if (anim.Orientation == orientation) {
                    orientedAnim = anim;
                    break;
                }
            }

            // Example: with variants "Left" and "Right", a request for "Up" returns "Left" when
            // fallbackOrientation is true and null when it is false.
            orientedAnim = fallbackOrientation ? orientedAnim ?? OrientedAnims.SafeGet(0) : orientedAnim;

            return orientedAnim;
        }

        public override string ToString() => _anim;
    }

    [System.Serializable]
    public class OrientedMsAnimation
    {
        [SerializeField] private string _orientation;
        [SerializeField] private List<Sprite> _sprites;

        public OrientedMsAnimation(string orientation) {
            _orientation = orientation;
        }

        public string Orientation => _orientation;
        /// <summary>
        /// Reads the field directly, so the list is not created here; null sprite entries still
        /// count as ticks.
        /// </summary>
        public int TickDuration => _sprites.SafeCount();
        /// <summary>
        /// null entries are allowed
        /// </summary>
        public List<Sprite> Sprites => _sprites ??= new(10);
        public override string ToString() => $"{_orientation} {_sprites.SafeGet(0)?.name}";
    }
}
