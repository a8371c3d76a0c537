/*
 * Indexes prefab GameObjects by their tag in a singleton dictionary of lists. PrefabListComponent
 * instances add their serialized prefabs in Start and remove them in OnDestroy, so the collection
 * holds whatever the live components have registered. Lookups return either the first prefab for a
 * tag or a read-only view of all of them. A tag's key is dropped when its last prefab is removed,
 * so every stored list is non-empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Game
{
    public class PrefabCollection : ManagerSingleton<PrefabCollection>
    {
        /// <summary>
        /// Shared empty result for unknown tags, so FindAllWithTag never returns null.
        /// </summary>
        private static readonly ReadOnlyCollection<UnityEngine.Object> _emptyPrefabList = new ReadOnlyCollection<UnityEngine.Object>(new List<UnityEngine.Object>(0));

        public UnityEngine.Object FindWithTag(string tag)
        {
            UnityEngine.Object foundPrefab = null;
            List<UnityEngine.Object> prefabsWithTag;
            if (_prefabs.TryGetValue(tag, out prefabsWithTag))
            {
                // Index 0 is the earliest-added prefab still present. Lists are never left empty,
                // since Remove deletes the key when the count reaches zero.
                foundPrefab = prefabsWithTag[0];
            }
            
            return foundPrefab;
        }
        
        
        public ReadOnlyCollection<UnityEngine.Object> FindAllWithTag(string tag)
        {
            List<UnityEngine.Object> prefabsWithTag;
            ReadOnlyCollection<UnityEngine.Object> foundPrefabs = null;
            if (_prefabs.TryGetValue(tag, out prefabsWithTag))
            {
                // AsReadOnly wraps the stored list rather than copying it, so later Add or Remove
                // calls show through the returned collection.
                foundPrefabs = prefabsWithTag.AsReadOnly();
            }
            else
            {
                foundPrefabs = PrefabCollection._emptyPrefabList;
            }
                
            return foundPrefabs;
        }
        
        
        public void Add(GameObject prefab)
        {
            if (prefab != null)
            {
                List<UnityEngine.Object> prefabsWithTag;
                if (_prefabs.TryGetValue(prefab.tag, out prefabsWithTag) == true)
                {
                    prefabsWithTag.Add(prefab);
                }
                else
                {
                    prefabsWithTag = new List<UnityEngine.Object>();
                    prefabsWithTag.Add(prefab);
                    _prefabs.Add(prefab.tag, prefabsWithTag);
                }
            }
        }
        
        
        public void Remove(GameObject prefab)
        {
            bool bRemoved = false;
            if (prefab != null)
            {
                List<UnityEngine.Object> prefabsWithTag;
                if (_prefabs.TryGetValue(prefab.tag, out prefabsWithTag) == true)
                {
                    bRemoved = prefabsWithTag.Remove(prefab);
                    // Dropping the emptied key keeps FindWithTag from indexing an empty list.
                    if (prefabsWithTag.Count == 0)
                    {
                        _prefabs.Remove(prefab.tag);
                    }
                }
            }
        }


        protected override void Init()
        {
            base.Init();
            _prefabs = new Dictionary<string, List<UnityEngine.Object>>();
        }


        private Dictionary<string, List<UnityEngine.Object>> _prefabs;
    }

    public class PrefabListComponent : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> _prefabs;

        void Start()
        {
            foreach (GameObject prefab in _prefabs)
            {
                PrefabCollection.Instance.Add(prefab);
            }
        }
        
        
        void OnDestroy()
        {
            // When the collection is not valid, Instance is not touched and nothing is removed.
            if (ManagerSingleton<PrefabCollection>.IsValid())
            {
                foreach (GameObject prefab in _prefabs)
                {
                    PrefabCollection.Instance.Remove(prefab);
                }
            }
        }
    }
}
