/*
 * Picks a random eating voice key that differs from the previous pick. Other code reaches it
 * through a static Instance that is set while the component is enabled and null while it is
 * disabled.
 */
using System.Collections.Generic;

namespace Games
{
    public class PicnicProductVoiceReaction : UnityEngine.MonoBehaviour
    {
        public static PicnicProductVoiceReaction Instance;

        string _cachedVoiceReaction;

        List<string> _catProductReaction = new List<string>() {
        "v_d_picnicStart_eat1",
        "v_d_picnicStart_eat2",
        "v_d_picnicStart_eat3" };

        private void OnEnable()
        {
            Instance = this;
        }

        private void OnDisable()
        {
            Instance = null;
        }

        void Start()
        {
            _cachedVoiceReaction = string.Empty;
        }

        public string GenerateNewReactionVoice()
        {
            // The last pick is excluded, so with three keys two are candidates; the empty cache at
            // start leaves all three open.
            var voice = _catProductReaction.FindAll(reaction => reaction != _cachedVoiceReaction).GetRandomItem();
            _cachedVoiceReaction = voice;

            return voice;
        }
    }
}
