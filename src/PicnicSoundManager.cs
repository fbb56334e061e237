/*
 * Plays voice clips one at a time: if a voice is still marked as playing, sounds tagged "Voice"
 * are stopped before the new clip starts, and the flag clears when playback completes.
 */
using Localization;
using UnityEngine;
using Zenject;

using System; 
using UnityEngine.Scripting;

using Common.Audio;

public class PicnicSoundManager : SoundManager
{
	[Inject] private readonly ILocalizationController _localizationController;
  
	private bool _localizableSoundPlayingInProgress = false;
    
	public override void PlayVoice(string key, string tag = "", System.Action callback = null)
	{
		if (GetClip(key) == null)
		{
			// A missing clip still invokes the callback, so callers waiting on it carry on.
			callback?.Invoke();
			return;
		}

		if (_localizableSoundPlayingInProgress)
		{
			StopSound(SoundKeyType.tag, "Voice");
		}

		_localizableSoundPlayingInProgress = true;
		PlaySound(key, SoundGroup.Voice, tag: tag, onCompleted: () =>
		{
			_localizableSoundPlayingInProgress = false;
			callback?.Invoke();
		});
	}
}
