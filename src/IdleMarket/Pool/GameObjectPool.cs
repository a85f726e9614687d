/*
 * Reuses deactivated objects by name. getObject pops a stored instance with that name, or if there
 * is none, instantiates the prefab of that name through the DI container. unloadObject deactivates
 * an instance and pushes it under its own name, so the name ties the two calls together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Zaltanix.IdleMarket.Pool
{
    public class GameObjectPool : MonoBehaviour
    {
        [Inject] private DiContainer _container;

        [SerializeField] private GameObject[] _prefabs;

        private readonly Dictionary<string, Stack<GameObject>> _unloaded = new Dictionary<string, Stack<GameObject>>();

        public GameObject getObject(string prefabName)
        {
            Stack<GameObject> unloaded;
            GameObject instance;
            // Both checks are needed, because a name's stack stays in the dictionary after it has
            // been emptied.
            if (_unloaded.TryGetValue(prefabName, out unloaded) && unloaded.Count > 0)
            {
                instance = unloaded.Pop();
            }
            else
            {
                instance = _container.InstantiatePrefab(Array.Find(_prefabs, prefab => prefab.name == prefabName));
                // The name is reset to the prefab's name so that unloadObject later files the
                // instance under the same key that getObject looks up.
                instance.name = prefabName;
            }
            instance.SetActive(true);
            return instance;
        }

        public void unloadObject(GameObject instance)
        {
            instance.SetActive(false);
            if (!_unloaded.ContainsKey(instance.name))
                _unloaded[instance.name] = new Stack<GameObject>();
            _unloaded[instance.name].Push(instance);
        }
    }
}
