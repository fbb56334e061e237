/*
 * Plays a random clip from the serialized "right" or "wrong" voice lists through the injected
 * SoundManager. The static Instance refers to whichever component was enabled last, and it is set
 * to null whenever any instance is disabled.
 */
namespace Games
{
    using Common.SoundController;
    using UnityEngine;
    using Zenject;

    public class ActionSoundController : MonoBehaviour
    {
        public static ActionSoundController Instance;

        [Inject]
        readonly SoundManager _soundManager;

        [SerializeField]
        System.Collections.Generic.List<string> _rightSounds = new System.Collections.Generic.List<string>();

        [SerializeField]
        System.Collections.Generic.List<string> _wrongSounds = new System.Collections.Generic.List<string>();

        void OnEnable()
        {
            Instance = this;
        }

        void OnDisable()
        {
            // Disabling any instance clears Instance, even if a different instance assigned it
            // more recently.
            Instance = null;
        }

        public void PlayRightSound()
        {
            _soundManager.PlayVoice(_rightSounds.GetRandomItem(), string.Empty);
        }

        public void PlayWrongSound()
        {
            _soundManager.PlayVoice(_wrongSounds.GetRandomItem(), string.Empty);
        }
    }
}
