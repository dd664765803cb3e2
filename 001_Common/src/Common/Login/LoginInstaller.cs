/*
 * Registers the serialized LoginMainView with Zenject, so components such as
 * LoginPageGroupSequence can receive it by injection.
 */
using UnityEngine;
using Zenject;

namespace Common.Login
{
    public class LoginInstaller : MonoInstaller
    {
        [SerializeField] private LoginMainView _mainView;

        public override void InstallBindings()
        {
            Container.BindInstance(_mainView);
        }
    }
}
