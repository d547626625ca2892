// Stand-in for the PoolManager plug-in: named pools of prefab instances that are reused rather
// than destroyed. The pools and their prefabs are scene content that the host builds.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PoolManager
{
    public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
}

public class PrefabsDict : Dictionary<string, Transform>
{
}

public class SpawnPool : MonoBehaviour
{
    private readonly Dictionary<Transform, List<Transform>> _instances = new Dictionary<Transform, List<Transform>>();
    private readonly Dictionary<Transform, float> _effectEnds = new Dictionary<Transform, float>();

    // Host API: each instance out of the pool, with the name of its prefab.
    public readonly Dictionary<Transform, string> spawned = new Dictionary<Transform, string>();
    public string poolName;
    public PrefabsDict prefabs = new PrefabsDict();

    private void Awake()
    {
        PoolManager.Pools[poolName] = this;
    }

    // Reuses an inactive instance of the prefab, or makes one.
    public Transform Spawn(Transform prefab, Vector3 pos, Quaternion rot)
    {
        List<Transform> list;
        if (!_instances.TryGetValue(prefab, out list)) _instances[prefab] = list = new List<Transform>();
        var instance = list.FirstOrDefault(i => !i.gameObject.activeSelf);
        if (instance == null)
        {
            instance = ((GameObject)Instantiate(prefab.gameObject)).transform;
            instance.parent = transform;
            list.Add(instance);
        }
        instance.position = pos;
        instance.rotation = rot;
        instance.gameObject.SetActive(true);
        spawned[instance] = prefab.name;
        return instance;
    }

    public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot)
    {
        var system = Spawn(prefab.transform, pos, rot).particleSystem;
        system.Play();
        _effectEnds[system.transform] = Time.time + 1f;
        return system;
    }

    // A blank effect plays for a second, then goes back to the pool.
    private void Update()
    {
        foreach (var effect in _effectEnds.Where(e => e.Value <= Time.time).Select(e => e.Key).ToList())
        {
            _effectEnds.Remove(effect);
            if (spawned.ContainsKey(effect)) Despawn(effect);
        }
    }

    public void Despawn(Transform instance)
    {
        instance.gameObject.SetActive(false);
        instance.parent = transform;
        spawned.Remove(instance);
    }

    public void DespawnAll()
    {
        foreach (var instance in spawned.Keys.ToList())
            Despawn(instance);
    }
}
