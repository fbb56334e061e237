/*
 * Adds a cooldown push to the push scheduling. When any character config is on cooldown, one local
 * push is created for the latest cooldown end time, titled with the localized app name. The base
 * class then creates its own work pushes.
 */
using System.Collections.Generic;
using System.Linq;
using Localization;
using PushNotifications;
using Zenject;

public class CatsPushController : PushController
{
    [Inject] private readonly ILocalizationController _localizationController;
    
    protected override void CreateWorkPushes()
    {
        if (CharacterConfig.Config.Any(charConf => charConf.OnCooldown))
        {
            var maxTime = CharacterConfig.Config
                .FindAll(charConfig => charConfig.OnCooldown)
                .Max(charConfig => charConfig.TimeThenCooldownComplete);
            string localPushTitle = _localizationController.GetText("Common.AppName");
            string localPushBody = GetPushBody(new List<string> { "Service.Push.CooldownTimerComplete" });
            CreateLocalPush(localPushTitle, localPushBody, maxTime);
        }
        
        base.CreateWorkPushes();
    }
}
