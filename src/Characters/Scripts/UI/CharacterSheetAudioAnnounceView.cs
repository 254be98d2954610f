/*
 * Plays a character's announce sound when a button is clicked. SetUp looks up and stores the audio
 * event for the sheet, and each later click plays that stored event. The button listener is
 * attached or removed with the element's registration.
 */
using Rentetor.Tools.Audio;
using Rentetor.Tools.GUI;
using UnityEngine;
using Values;

namespace Rentetor.ValleLia.Characters.UI
{
    class CharacterSheetAudioAnnounceView : CharacterSheetUiElement
    {
        [SerializeField] CharacterAudioEventTable _table;
        [SerializeField] AudioPlayer _audioPlayer;
        [SerializeField] LButton _button;

        AudioEvent AudioEvent { get; set; }

        System.Action _onClickAction;
        /// <summary>
        /// One delegate is created lazily and reused, so registering and unregistering pass the
        /// same instance and no new delegate is allocated per call.
        /// </summary>
        System.Action OnClickAction => _onClickAction ??= OnClick;

        protected override void AdditionnalRegister(bool register)
        {
            _button.Listen(OnClickAction, register);
        }

        protected override void SetUp(CharacterSheet instance)
        {
            AudioEvent = _table[instance];
        }

        void OnClick()
        {
            _audioPlayer.Play(AudioEvent);
        }
    }
}
