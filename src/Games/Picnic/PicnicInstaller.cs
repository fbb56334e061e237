using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Games.Picnic
{
    /// <summary>
    /// The Picnic scene's installer: binds the scene's level effects and cook objects as the lists
    /// that PicnicController injects.
    /// </summary>
    public class PicnicInstaller : MonoInstaller
    {
        [SerializeField]
        private List<PicnicLevelEffect> _levelEffects;

        [SerializeField]
        private List<PicnicProductOnPlaid> _cookObjects;

        public override void InstallBindings()
        {
            Container.Bind<List<IPicnicLevelEffectObject>>().FromInstance(new List<IPicnicLevelEffectObject>(_levelEffects));
            Container.Bind<List<IPicnicLevelCookObject>>().FromInstance(new List<IPicnicLevelCookObject>(_cookObjects));
        }
    }
}
