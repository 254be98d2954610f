/*
 * Plays a fixed list of sprites on a CharacterAnimPlayer each time the object is enabled. A new
 * animation is built for the front orientation from the serialized sprites. It is played once or
 * looped, and then the player's tick is initialised.
 */
using System.Collections.Generic;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters.Animations
{
    internal class SpriteListAnimPlayer : MonoBehaviour
    {
        [SerializeField]
        private List<Sprite>       _sprites;
        [SerializeField]
        private CharacterAnimPlayer _player;
        [SerializeField]
        private bool               _oneShot;
        [SerializeField]
        private bool               _cancelLoop;

        private void OnEnable()
        {
            // The animation is rebuilt on each enable, so changes to _sprites are picked up on the
            // next enable.
            OrientedMsAnimation anim = new OrientedMsAnimation("front");
            anim.Sprites.Synchronize(_sprites);

            if (_oneShot)
            {
                if (_cancelLoop)
                {
                    // Cancelling the current loop first is optional and only happens in one-shot
                    // mode.
                    _player.CancelLoop();
                }

                _player.PlayOnce(anim, false);
            }
            else
            {
                _player.Loop(anim, false);
            }

            _player.InitTick();
        }
    }
}
