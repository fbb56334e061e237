/*
 * Keeps the unlock rules for each playable character and a per-character picnic cooldown stored in
 * preferences. CharacterConfigHolder fills the static Config list through the DI container, so
 * each instance gets its content service injected. A character counts as opened in three cases: it
 * is opened by default and 1500 seconds have passed since its last picnic, it is ad-unlockable and
 * has been unlocked by an ad, or the content service unlocks everything. PurchaseSuccess resets
 * every cooldown, and listeners learn of changes through OnConfigChanged.
 */
using System;
using System.Collections.Generic;
using Zenject;
using Common.ContentService;

public class CharacterConfig
{
    /// <summary>
    /// Raised by ManualUpdate and OpenForAds. CloseForAds and PicnicComplete change state without
    /// raising it.
    /// </summary>
    public static Action OnConfigChanged;
    /// <summary>
    /// Set by the CharacterConfigHolder constructor. PurchaseSuccess iterates it, so the holder
    /// must be built first.
    /// </summary>
    public static List<CharacterConfig> Config;

    [Inject]
    private readonly IContentService _contentService;
    public CharacterID Character;
    private bool _opened;
    private bool _openForAds;
    private bool _openedForAds;
    private bool _openForInApp;
    /// <summary>
    /// Created on first use of LastPicnicTime, because the preferences key is built from Character.
    /// </summary>
    private SerializedPrefsTime _lastPicnicTime;

    /// <summary>
    /// 1500 seconds is 25 minutes.
    /// </summary>
    private int PicnicCooldownSeconds = 1500;
    /// <summary>
    /// The {0} placeholder takes the CharacterID name, and the formatted key is encoded to Base64
    /// before it is stored.
    /// </summary>
    private string lastPicnicPrefsName = "Guests.{0}.LastPicnicVisitTime";

    public CharacterConfig(CharacterID character, bool opened, bool openForAds, bool openForInApp)
    {
        Character = character;
        _opened = opened;
        _openForAds = openForAds;
        _openForInApp = openForInApp;
    }

    public static void ManualUpdate()
    {
        if (OnConfigChanged != null)
        {
            OnConfigChanged();
        }
    }

    public static void PurchaseSuccess()
    {
        // new DateTime() is DateTime.MinValue, so the time elapsed since it is enormous and every
        // character comes off cooldown at once.
        Config.ForEach(characterConfig => characterConfig.LastPicnicTime = new DateTime());

        ManualUpdate();
    }

    public DateTime LastPicnicTime
    {
        get
        {
            if (_lastPicnicTime == null)
            {
                // Defaults to DateTime.MinValue, so a character with no saved picnic starts off
                // cooldown.
                _lastPicnicTime = new SerializedPrefsTime(String.Format(lastPicnicPrefsName, Character).EncryptToBase64(), new DateTime());
            }
            return _lastPicnicTime.Value;
        }
        private set
        {
            if (_lastPicnicTime == null)
            {
                _lastPicnicTime = new SerializedPrefsTime(String.Format(lastPicnicPrefsName, Character).EncryptToBase64(), new DateTime());
            }
            _lastPicnicTime.Value = value;
        }
    }

    public bool Opened
    {
        get 
        { 
            // Example: an opened character whose last picnic was 600 s ago is not opened, because
            // 600 < 1500, unless it was ad-unlocked or everything is unlocked.
            return (_opened && (DateTime.Now - LastPicnicTime).TotalSeconds >= PicnicCooldownSeconds) || (_openForAds && _openedForAds) || _contentService.IsUnlockAll;
        }
    }

    public bool OnCooldown
    {
        get
        {
            return (DateTime.Now - LastPicnicTime).TotalSeconds < PicnicCooldownSeconds;
        }
    }

    public DateTime TimeThenCooldownComplete
    {
        get
        {
            return LastPicnicTime.AddSeconds(PicnicCooldownSeconds);
        }
    }

    public TimeSpan CooldownTime
    {
        get
        {
            // Remaining time, which is negative once the cooldown has passed. Example: last picnic
            // 600 s ago gives 1500 − 600 = 900 s, or 15 minutes.
            return new TimeSpan(0, 0, PicnicCooldownSeconds) - (DateTime.Now - LastPicnicTime);
        }
    }

    public bool IsOpenForAds
    {
        get
        {
            // Ignores _openedForAds, so this stays true after an ad unlock.
            return !_opened && _openForAds;
        }
    }

    public void OpenForAds()
    {
        _openedForAds = true;

        if (OnConfigChanged != null)
        {
            OnConfigChanged();
        }
    }

    public void CloseForAds()
    {
        // Unlike OpenForAds, this does not raise OnConfigChanged.
        _openedForAds = false;
    }

    public void PicnicComplete()
    {
        // When everything is unlocked, no picnic time is recorded and no cooldown starts.
        if (_contentService.IsUnlockAll)
        {
            return;
        }
        LastPicnicTime = DateTime.Now;
    }

    public bool IsOpenForInApp
    {
        get
        {
            return !_opened && _openForInApp;
        }
    }
}

public class CharacterConfigHolder
{
    public CharacterConfigHolder(DiContainer diContainer)
    {
        // Six characters: Shurup is opened by default, Sazhik, Gorchica and Lapa unlock by ads,
        // and Noodle and Gonya unlock by in-app purchase. Instantiate passes the four values to
        // the constructor and then injects the fields.
        CharacterConfig.Config = new List<CharacterConfig>()
        {
            diContainer.Instantiate<CharacterConfig>(new object[] { CharacterID.Shurup, true, false, false }),
            diContainer.Instantiate<CharacterConfig>(new object[] { CharacterID.Sazhik, false, true, false }),
            diContainer.Instantiate<CharacterConfig>(new object[] { CharacterID.Gorchica, false, true, false }),
            diContainer.Instantiate<CharacterConfig>(new object[] { CharacterID.Lapa, false, true, false }),
            diContainer.Instantiate<CharacterConfig>(new object[] { CharacterID.Noodle, false, false, true }),
            diContainer.Instantiate<CharacterConfig>(new object[] { CharacterID.Gonya, false, false, true })
        };
    }
}
