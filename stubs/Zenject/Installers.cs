// Stand-in for Zenject: the [Inject] attribute, installers and the lifecycle interfaces.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor)]
    public class InjectAttribute : Attribute
    {
    }

    /// <summary>Initialize runs once after the install of the container that bound it.</summary>
    public interface IInitializable
    {
        void Initialize();
    }

    /// <summary>Tick runs every frame while the container that bound it lives.</summary>
    public interface ITickable
    {
        void Tick();
    }

    public abstract class InstallerBase
    {
        [Inject] private readonly DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container)
        {
            container.Instantiate<TDerived>().InstallBindings();
        }
    }

    /// <summary>The derived installer takes the parameter in its constructor.</summary>
    public abstract class Installer<TParam1, TDerived> : InstallerBase where TDerived : Installer<TParam1, TDerived>
    {
        public static void Install(DiContainer container, TParam1 param1)
        {
            var arguments = new List<(Type Type, object Value)> { (typeof(TParam1), param1) };
            ((TDerived)container.Instantiate(typeof(TDerived), arguments)).InstallBindings();
        }
    }

    public abstract class MonoInstaller : MonoBehaviour
    {
        protected DiContainer Container { get; private set; }

        public abstract void InstallBindings();

        internal void Install(DiContainer container)
        {
            Container = container;
            InstallBindings();
        }
    }
}
