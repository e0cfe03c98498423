// Stand-in for PathologicalGames' PoolManager: named pools that reuse despawned instances.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    public class SpawnPool : MonoBehaviour
    {
        public string poolName;
        public List<Transform> prefabs = new List<Transform>();
        List<Transform> despawned = new List<Transform>();

        /// <summary>
        /// Registers under poolName as set, even when empty; PathologicalGames names a pool left
        /// unnamed after its GameObject.
        /// </summary>
        void Awake() { PoolManager.Pools[poolName] = this; }

        public Transform Spawn(string prefab, Vector3 pos, Quaternion rot)
        {
            Transform t = despawned.Find(d => d.name == prefab);
            if (t != null) despawned.Remove(t);
            else
            {
                t = ((GameObject)Instantiate(prefabs.Find(p => p.name == prefab).gameObject, pos, rot)).transform;
                t.name = prefab;
                t.parent = transform;
            }
            t.position = pos;
            t.rotation = rot;
            t.gameObject.SetActive(true);
            return t;
        }

        public void Despawn(Transform t)
        {
            t.gameObject.SetActive(false);
            despawned.Add(t);
        }
    }
}
