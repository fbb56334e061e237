/*
 * Plays an endless chain of background music: Awake stops every sound and starts a track whose
 * completion callback picks and plays the next one, so the chain continues until something stops
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;


public class BGMusicController : MonoBehaviour
{
    [Inject]
    private readonly SoundManager _soundManager;

    [SerializeField]
    private List<string> _bgMusic = new List<string>
    {
        "bgMusic1",
        "bgMusic2",
        "bgMusic3",
        "bgMusic4"
    };

    private string _cachedMusic = string.Empty;

    private void Awake()
    {
        _soundManager.StopAll();

        PlayBgMusic();
    }

    public void PlayBgMusic()
    {
        PlayCommonBgMusic();
    }

    private void PlayCommonBgMusic()
    {
        if (_bgMusic.Count > 1)
        {
            // The cached track is excluded before picking, so with bgMusic2 cached the item comes
            // from the other three and no track plays twice in a row.
            var music = _bgMusic.FindAll(track => track != _cachedMusic).GetRandomItem();

            _soundManager.PlaySound(
                music,
                SoundGroup.Music,
                "music",
                onCompleted: PlayCommonBgMusic
            );

            _cachedMusic = music;
        }
        else
        {
            _soundManager.PlaySound(
               _bgMusic[0],
               SoundGroup.Music,
               "music",
               onCompleted: PlayCommonBgMusic
            );

        }

    }
}
