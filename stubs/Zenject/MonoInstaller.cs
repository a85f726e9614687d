// Stand-in for Zenject's MonoInstaller: a scene behaviour that adds bindings to the container it is given.
using UnityEngine;

namespace Zenject
{
    public class MonoInstaller : MonoBehaviour
    {
        [Inject]
        protected DiContainer Container { get; private set; }

        public virtual void InstallBindings()
        {
        }
    }
}
