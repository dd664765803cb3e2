/*
 * Keeps a scene-wide pool of reusable GameObject instances, keyed by prefab instance id. Static
 * methods forward to the single live instance that Awake sets. Awake registers and preloads every
 * inspector Pool entry, and ObjectToPool adds prefabs at runtime. Spawn hands out a parked
 * instance, or instantiates a new one when the pool is empty, then places it, optionally restarts
 * its particle system and schedules its return. Despawn deactivates an object and parks it under
 * the pool again, finding its pool by the object's name. Spawn needs a live instance; Despawn and
 * ObjectToPool do nothing without one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each Awake overwrites the static reference, so with several pools in a scene the last one
/// awakened serves every static call. Destroying any of them sets the reference to null.
/// </summary>
public class ObjectPool : MonoBehaviour
{

    //Singleton
    private static ObjectPool _instance;
    /// <summary>
    /// Each entry is registered and preloaded in Awake.
    /// </summary>
    [SerializeField, HideInInspector]
    public List<Pool> Pools = new List<Pool>();

    // Lookups
    private readonly Dictionary<string, int> _stringToInstanceId = new Dictionary<string, int>();
    /// <summary>
    /// Maps a prefab's instance id to its parked, inactive instances. The name map above points
    /// prefab names at the same ids, and despawning relies on it because spawned copies carry the
    /// prefab's exact name.
    /// </summary>
    private readonly Dictionary<int, List<GameObject>> _instanceIdToPool = new Dictionary<int, List<GameObject>>();

    // Supporting Lookups
    private readonly Dictionary<int, bool> _isInstanceIdParticle = new Dictionary<int, bool>();
    /// <summary>
    /// Marks prefabs whose spawned instances despawn themselves once the particle effect ends. It
    /// is read only when the particle flag for the same id is true.
    /// </summary>
    private readonly Dictionary<int, bool> _isInstanceIdRecyclingParticle = new Dictionary<int, bool>();
    /// <summary>
    /// Keeps the registered prefab so that an empty pool can instantiate a fresh copy.
    /// </summary>
    private readonly Dictionary<int, GameObject> _instanceIdToPrefab = new Dictionary<int, GameObject>();

    // Coroutine Helper
    private readonly Dictionary<float, WaitForSeconds> _waitForSeconds = new Dictionary<float, WaitForSeconds>();

    /// <summary>
    /// Spawn calls made before this Awake runs find no instance.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        CreatePools();
    }

    /// <summary>
    /// Clearing the static reference first turns later Despawn and ObjectToPool calls into no-ops.
    /// </summary>
    private void OnDestroy()
    {
        _instance = null;
        DestroyPools();
    }

    /// <summary>
    /// Finds the pool by prefab name. An unknown name logs an error and returns null.
    /// </summary>
    public static GameObject Spawn(string objectName, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion())
    {
        return _instance.SpawnObject(objectName, position, rotation);
    }

    /// <summary>
    /// Finds the pool by the prefab's own instance id, so this must be the registered prefab
    /// object. A spawned copy has a different id and gets an error and null.
    /// </summary>
    public static GameObject Spawn(GameObject prefab, Vector3 position = new Vector3(), Quaternion rotation = new Quaternion())
    {
        return _instance.SpawnObject(prefab.GetInstanceID(), position, rotation);
    }

    /// <summary>
    /// Returns the object to the pool at once. With no live pool the object is left as it is.
    /// </summary>
    public static void Despawn(GameObject obj)
    {
        if (_instance)
        {
            _instance.DespawnObject(obj);
        }
    }

    /// <summary>
    /// The return happens in a coroutine on the pool, so destroying the pool cancels it.
    /// </summary>
    public static void Despawn(GameObject obj, float duration)
    {
        if (_instance)
        {
            _instance.DespawnObject(obj, duration);
        }
    }

    /// <summary>
    /// Registers a prefab at runtime without particle handling. A prefab that is already registered
    /// is ignored.
    /// </summary>
    public static void ObjectToPool(GameObject prefab, int preloadAmount)
    {
        if (_instance)
        {
            _instance.AddObjectToPool(prefab, preloadAmount, false, false);
        }
    }

    /// <summary>
    /// Same as above, with particle auto-play but without automatic recycling.
    /// </summary>
    public static void ObjectToPool(GameObject prefab, int preloadAmount, bool autoPlayParticle)
    {
        if (_instance)
        {
            _instance.AddObjectToPool(prefab, preloadAmount, autoPlayParticle, false);
        }
    }

    /// <summary>
    /// autoRecycleParticle takes effect only when autoPlayParticle is true and the prefab has a
    /// ParticleSystem in its hierarchy.
    /// </summary>
    public static void ObjectToPool(GameObject prefab, int preloadAmount, bool autoPlayParticle, bool autoRecycleParticle)
    {
        if (_instance)
        {
            _instance.AddObjectToPool(prefab, preloadAmount, autoPlayParticle, autoRecycleParticle);
        }
    }

    // Must check for duplicates from inspector
    private void AddObjectToPool(GameObject prefab, int preloadAmount, bool autoPlayParticle, bool autoRecycleParticle)
    {
        // A null prefab, such as an empty inspector slot, is skipped.
        if (prefab == null)
        {
            return;
        }
        int instanceId = prefab.GetInstanceID();
        // A second registration of the same prefab is logged and ignored, so the first settings
        // and preload stay in force.
        if (_instanceIdToPool.ContainsKey(instanceId))
        {
            Debug.Log(string.Format("Creating a pool for {0} is not needed, it already existed", prefab.name));
            return;
        }

        _instanceIdToPool.Add(instanceId, new List<GameObject>());
        // Prefab names must be unique across pools: Add throws ArgumentException when a different
        // prefab with the same name is registered.
        _stringToInstanceId.Add(prefab.name, instanceId);

        // The particle flag is fixed at registration. It needs both the request and a
        // ParticleSystem on the prefab or one of its children.
        bool isParticle = autoPlayParticle && prefab.GetComponentInChildren<ParticleSystem>() != null;
        _isInstanceIdParticle.Add(instanceId, isParticle);
        _isInstanceIdRecyclingParticle.Add(instanceId, autoRecycleParticle);
        _instanceIdToPrefab.Add(instanceId, prefab);

        for (int i = 0; i < preloadAmount; i++)
        {
            // Each copy gets the prefab's exact name in place of Instantiate's "(Clone)" suffix,
            // because despawning finds the pool by name.
            GameObject obj = Instantiate(prefab);
            //Deactivate
            obj.name = prefab.name;
            // Preloaded copies are parked inactive under the pool object, and reparenting keeps
            // their world position.
            obj.SetActive(false);
            obj.transform.SetParent(transform, true);
            //Add to pool
            _instanceIdToPool[instanceId].Add(obj);
        }
    }

    // Get an instance of a prefab that is currently stored in the pools
    private GameObject SpawnObject(string objectName, Vector3 position, Quaternion rotation)
    {
        // Resolves the name to an id and hands off to the id overload.
        if (_stringToInstanceId.ContainsKey(objectName))
        {
            return SpawnObject(_stringToInstanceId[objectName], position, rotation);
        }
        Debug.LogError(objectName + " does not exist inside the objectpool");
        return null;
    }

    //  Create an instance of a prefab that is currently stored in the pools
    //  This overload allows for more custom pooling when spawning an object
    private GameObject SpawnObject(int objectInstanceId, Vector3 position, Quaternion rotation)
    {
        // An unregistered id logs an error and returns null.
        if (_instanceIdToPool.ContainsKey(objectInstanceId))
        {
            //Get pool to spawn from
            List<GameObject> pool = _instanceIdToPool[objectInstanceId];
            GameObject obj;
            //Create variant when pool is empty
            if (pool.Count == 0)
            {
                // When the pool is empty, a new copy is made of the prefab it was registered with.
                GameObject prefab = GetPrefab(objectInstanceId);
                // The new copy is not put in the list now; it joins on despawn. The pool therefore
                // grows to the largest number of instances ever out at once.
                obj = Instantiate(prefab);
                obj.name = prefab.name;
            }
            //Reactivate member of pool
            else
            {
                // Reuses the instance that has been parked the longest.
                obj = pool[0];
                pool.RemoveAt(0);
            }
            // A parked instance destroyed elsewhere counts as null under Unity's check and is
            // returned as null. It has already been removed from the list, so the next spawn tries
            // the following entry.
            if (!obj)
            {
                return null;
            }
            obj.transform.position = position;
            obj.transform.rotation = rotation;
            // Detaching with worldPositionStays true keeps the position and rotation that were
            // just set.
            obj.transform.SetParent(null, true);

            //Play particle after its transformation so the particle will spawn correctly
            if (_isInstanceIdParticle[objectInstanceId])
            {
                ParticleSystem particle = obj.GetComponentInChildren<ParticleSystem>();
                if (particle != null)
                {
                    // Fully resets the effect and its children, so a reused instance starts clean
                    // before it plays again.
                    particle.Stop(true);
                    particle.Clear(true);
                    particle.Simulate(0f, true);
                    particle.Play(true);
                    if (_isInstanceIdRecyclingParticle[objectInstanceId])
                    {
                        // Equals startLifetime plus startDelay. For example, duration 2, lifetime
                        // 3 and delay 0.5 give 2 + 1 + 0.5 = 3.5 seconds before the automatic
                        // despawn.
                        float particleAge = particle.duration + (particle.startLifetime - particle.duration) + particle.startDelay;
                        StartCoroutine(DespawnObjectInTime(obj, particleAge));
                    }
                }
            }

            // Activation comes after placement and particle setup, so the object's OnEnable sees
            // its final position and rotation.
            obj.SetActive(true);
            return obj;
        }
        Debug.LogError(objectInstanceId + " is not a valid value for an instanceId");
        return null;
    }

    /// <summary>
    /// Registration is not checked here; the check happens when the timer fires.
    /// </summary>
    private void DespawnObject(GameObject obj, float duration)
    {
        StartCoroutine(DespawnObjectInTime(obj, duration));
    }

    // Deactivate this object and place it in the pool
    private void DespawnObject(GameObject obj)
    {
        // The pool is chosen by the object's current name. An object whose name matches no pool is
        // logged and destroyed instead of being parked.
        if (_stringToInstanceId.ContainsKey(obj.name))
        {
            List<GameObject> pool = _instanceIdToPool[_stringToInstanceId[obj.name]];
            //Deactivate and parent to pool root
            obj.SetActive(false);
            // Nothing checks whether the object is already parked, so call this once per spawn.
            obj.transform.SetParent(transform, true);
            //Add to pool
            pool.Add(obj);
        }
        else
        {
            Debug.LogError(obj.name + " does not exist as an ObjectPool member");
            Destroy(obj);
        }
    }

    /// <summary>
    /// Runs from Awake in list order, so for duplicate entries the first entry's settings win.
    /// </summary>
    private void CreatePools()
    {
        for (int i = 0; i < Pools.Count; i++)
        {
            CreatePool(Pools[i]);
        }
    }

    /// <summary>
    /// Maps an inspector entry's fields onto the runtime registration call.
    /// </summary>
    private void CreatePool(Pool pool)
    {
        AddObjectToPool(pool.Prefab, pool.PreloadAmount, pool.IsParticleSystem, pool.IsRecyclingParticles);
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing.
    /// </summary>
    private GameObject GetPrefab(int instanceId)
    {
        // Holds the inspector's prefabs and those registered at runtime through ObjectToPool alike.
        GameObject prefab;
        _instanceIdToPrefab.TryGetValue(instanceId, out prefab);
        return prefab;
    }

    //Get Rid Of Pooling
    private void DestroyPools()
    {
        // Only lookups are dropped here. Parked instances are children of this object and are
        // destroyed along with it.
        _instanceIdToPool.Clear();
        _stringToInstanceId.Clear();
        _isInstanceIdParticle.Clear();
        _isInstanceIdRecyclingParticle.Clear();
        _instanceIdToPrefab.Clear();
        _waitForSeconds.Clear();
        StopAllCoroutines();
    }

    /// <summary>
    /// Caches one WaitForSeconds per distinct duration, so repeated delays reuse one object. The
    /// cache gains an entry for each new value, such as each distinct particle age.
    /// </summary>
    private WaitForSeconds Wait(float duration)
    {
        if (!_waitForSeconds.ContainsKey(duration))
        {
            _waitForSeconds.Add(duration, new WaitForSeconds(duration));
        }

        return _waitForSeconds[duration];
    }

    /// <summary>
    /// Delay step shared by timed despawns and particle recycling, after which the immediate
    /// despawn runs.
    /// </summary>
    private IEnumerator DespawnObjectInTime(GameObject obj, float duration)
    {
        yield return Wait(duration);
        // The object may have been destroyed or despawned during the wait.
        if (obj && obj.activeSelf)
        {
            DespawnObject(obj);
        }
    }
}
