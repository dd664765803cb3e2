/*
 * A Zenject installer that creates the ad controller and Kochava objects from assigned prefabs as
 * named singletons, and binds AnalyticsController as a singleton. NonLazy makes all three exist as
 * soon as the bindings are installed, so analytics is subscribed to its signals at startup rather
 * than on first injection.
 */
using Zenject;
using Miteza.Analytics;
using UnityEngine;

namespace Miteza
{
    [CreateAssetMenu(fileName = "MitezaInstaller", menuName = "Installers/MitezaInstaller")]
    public class MitezaInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private AdController _adController;
        [SerializeField] private Kochava _kochava;

        public override void InstallBindings()
        {
            Container.Bind<AdController>()
                     .FromPrefab(_adController)
                     .WithGameObjectName("[AdController]")
                     .AsSingle()
                     .NonLazy();

            Container.Bind<Kochava>()
                     .FromPrefab(_kochava)
                     .WithGameObjectName("_Kochava Analytics")
                     .AsSingle()
                     .NonLazy();
            
            Container.BindAllAsSingle<AnalyticsController>()
                     .NonLazy();
        }
    }
}
