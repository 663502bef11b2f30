/*
 * Builds and populates a play area: Setup picks a random map prefab for a desert type, loads its
 * pathfinding graph and spawns scouts, and drones are then instantiated at random spawners as
 * children of this object. A model created in OnEnable and cleared in OnDisable is handed to
 * scouts and harvesters, and it decides which tagged obstacles stay active. Update counts time
 * only while spawning is on and releases one harvester when the countdown is reached. Cloud
 * queries read the CS_Cloud children and pick the nearest by squared distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using CloudSystem;

public class GliderGameManagerView : MonoBehaviour
{
    public Transform[] spawners;
    public Transform guardPrefab;
    public Transform scoutPrefab;
    public Transform harvesterPrefab;
    private float spawnTime;
    public float spawnRate;
    private bool canSpawn;
    public event Action OnMapSet;
    /// <summary>
    /// Exists only between OnEnable and OnDisable; Model returns null outside that window.
    /// </summary>
    private GliderGameManagerModel _model;
    public int scoutCount;
    /// <summary>
    /// Seconds of spawning-enabled time before the single harvester appears; timeToHarvester
    /// accumulates toward it in Update.
    /// </summary>
    public float harvesterCountdown;
    private float timeToHarvester;
    private bool harvesterSpawned;

    public Transform playerPrefab;
    public TransformArray[] mapPrefabs;
    private Transform _player;

    public void Awake() 
    {
    }


    public void OnEnable()
    {
        // A fresh model is built on every enable, so state held by the previous one is not carried
        // over.
        _model = new GliderGameManagerModel(this);
    }

    public void OnDisable()
    {
        // Reset runs before the reference is dropped; Model then returns null until the next
        // OnEnable.
        _model.Reset();
        _model = null;
    }

    public void StartSpawning()
    {
        canSpawn = true;
        spawnTime = Time.time + spawnRate;
    }
    public void StopSpawning()
    {
        canSpawn = false;
    }

    public List<CS_Cloud> GetCloudList() 
    {
        // Returns a new list on each call, so callers may sort it without touching the hierarchy;
        // a CS_Cloud on this object itself is included too.
        return new List<CS_Cloud>(GetComponentsInChildren<CS_Cloud>());
    }

    //calculates and gets the closest cloud from start position through sorting a cloudlist.
    public CS_Cloud GetClosestCloud(Vector3 startPos, List<CS_Cloud> cloudList)
    {
        if (cloudList.Count > 0)
        {
            // Sorts the caller's list in place, so afterwards cloudList is ordered nearest first
            // and element 0 is the result; an empty list returns null instead. Squared distance
            // gives the same order as true distance without a square root.
            cloudList.Sort(delegate (CS_Cloud p1, CS_Cloud p2)
            {
                float compareP1 = GetDistance(startPos, p1.transform.position);
                float compareP2 = GetDistance(startPos, p2.transform.position);
                return compareP1.CompareTo(compareP2);
            });
        }
        else
        {
            return null;
        }
        return cloudList[0];
    }

    public GliderGameManagerModel Model
    {
        get { return _model; }
    }

    public void RequestGuardDrone(Vector3 targetPos)
    {
        // Random.Range with int arguments excludes the upper bound, so the index is in
        // 0..Length-1; this needs at least one spawner.
        Transform guard = CreateAtSpawner(spawners[UnityEngine.Random.Range(0,spawners.Length)], guardPrefab);
        GuardDrone guardDrone = guard.GetComponent<GuardDrone>();
        guardDrone.AlarmAtPos(targetPos);
    }

    public void SpawnScouts()
    {
        // Each scout draws its own random spawner, so several scouts may share one.
        for (int i = 0; i < scoutCount; i++)
        {
            Transform spawned = CreateAtSpawner(spawners[UnityEngine.Random.Range(0, spawners.Length)], scoutPrefab);
            ScoutDrone scout = spawned.GetComponent<ScoutDrone>();
            scout.StartScout(_model);
        }
    }

    public void SpawnHarvester()
    {
        Transform spawned = CreateAtSpawner(spawners[UnityEngine.Random.Range(0, spawners.Length)], harvesterPrefab);
        HarvesterDrone harvester = spawned.GetComponent<HarvesterDrone>();
        harvester.StartHarvester(_model);
    }

    public GameObject GetPlayer() 
    {
        if (_player == null)
        {
            // The name lookup runs only when nothing is cached; a player created by Setup is
            // already cached.
            _player = GameObject.Find("Player").transform;
        }
        return _player.gameObject;
    }

    public void Setup(int desertType)
    {
        // desertType indexes mapPrefabs directly, and then one of that entry's transforms is
        // chosen at random.
        Transform myMap = mapPrefabs[desertType].transforms[UnityEngine.Random.Range(0,mapPrefabs[desertType].transforms.Length)];
        var map = Instantiate(myMap, Vector3.zero, Quaternion.identity) as Transform;
        map.SetParent(this.transform);
        // The player is created once and kept across later Setup calls.
        if (_player == null) 
        {
            _player = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity) as Transform;
            _player.SetParent(this.transform);
        }
        // Uses the prefab's name rather than the clone's, so a map prefab named Dunes loads
        // AStarPaths/Dunes_Graph.bytes under the streaming assets folder.
        GraphLoader.LoadGraph(System.IO.Path.Combine(Application.streamingAssetsPath, "AStarPaths/" + myMap.name + "_Graph.bytes"));
        SpawnScouts();
    }

    public void SetRandomObstacles(bool isTutorial){
        GameObject[] randomObjectsToChange = GameObject.FindGameObjectsWithTag("RandomGliderObstacles");
        foreach(GameObject item in randomObjectsToChange){
            // In a tutorial every tagged obstacle is hidden; otherwise the model is asked once per
            // object.
            if (isTutorial) {
                item.SetActive(false);
            } else {
                item.SetActive(Model.ActivateRandomObstacle());
            }
        }
    }

    private float GetDistance(Vector3 startPos, Vector3 cloudPos)
    {
        return (startPos - cloudPos).sqrMagnitude;
    }

    private Transform CreateAtSpawner(Transform mySpawner, Transform prefab)
    {
        // Places the drone 5 units above its spawner with the spawner's rotation and parents it
        // here, beside the map and player.
        var toBeCreated = Instantiate(prefab, mySpawner.position + Vector3.up * 5f, mySpawner.rotation) as Transform;
        toBeCreated.SetParent(this.transform);
        return toBeCreated;
    }

    void Update()
    {
        // The timer advances only while spawning is on, so stopped time does not count, and it
        // stops once it reaches the countdown.
        if (canSpawn && timeToHarvester < harvesterCountdown && !harvesterSpawned) 
        {
            timeToHarvester += Time.deltaTime;
        }
        // This check ignores canSpawn, so a countdown of zero or less releases the harvester on
        // the first frame; harvesterSpawned limits this component to a single harvester.
        if (timeToHarvester >= harvesterCountdown && !harvesterSpawned) 
        {
            SpawnHarvester();
            harvesterSpawned = true;
        }
    }
}

[System.Serializable]
public class TransformArray
{
    public Transform[] transforms;
}
