// Stand-in for Zenject's SceneContext: runs the scene's installers, then injects every behaviour in the world.
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
    public class SceneContext : MonoBehaviour
    {
        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        public DiContainer Container { get; private set; }

        public void Run()
        {
            Container = new DiContainer();
            foreach (var installer in Installers)
            {
                Container.Inject(installer);
                installer.InstallBindings();
            }
            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>(true))
            {
                Container.Inject(behaviour);
            }
        }
    }
}
