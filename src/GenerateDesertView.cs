/*
 * Builds the travel map as children of this transform. Terrain tiles are laid in a row along x
 * between a start plate and an end plate. Quest sites, clouds, hidden items, harvesters and
 * patrols are then placed fresh from hashes or restored from SaveFile.current. CreateDesertPlates
 * picks the start and end plates that PlaceEndPlate later instantiates, so it must run first.
 * Model must be assigned before harvesters, patrols or a saved desert are placed, because random
 * positions and map borders come from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GenerateDesertView : MonoBehaviour
{
    public Transform firstStartPoint;
    public Transform[] lastCities;
    public GameObject[] desertPrefabs;
    public GameObject[] savannaPrefabs;
    public GameObject[] mountainsPrefabs;
    /// <summary>
    /// startPlate and endPlate are chosen by CreateDesertPlates and instantiated by PlaceEndPlate;
    /// both stay null until the first CreateDesertPlates call.
    /// </summary>
    Transform startPlate;
    Transform endPlate;
    public GameObject[] cloudPrefabs;
    /// <summary>
    /// Filled on demand by CheckForQuestDatabase; every path that reads it calls that method first.
    /// </summary>
    QuestDatabase questDatabase;
    public GameObject[] eventPrefabs;
    public GameObject hiddenItemPrefab;
    public Transform[] startPlates;
    public Transform[] endPlates;
    public Transform playerTransform;
    public Transform harvesterPrefab;
    public Transform boarderControlPrefab;

    public GenerateDesertModel Model { get; set; }

    /// <summary>
    /// The model is released together with the view; Model may never have been assigned, hence the
    /// null check.
    /// </summary>
    public void OnDestroy()
    {
        Debug.LogWarning("Tearing Down Generate Desert Model");

        if (Model != null)
            Model.TearDown();
    }

    /// <summary>
    /// Instantiates one terrain tile, using plateNumber as an index into the chosen type's prefab
    /// array and position as its slot along x. As a side effect it records this desert's start and
    /// end plates.
    /// </summary>
    public void CreateDesertPlates(int plateNumber, int position, GenerationManager.DesertType desertType, int desertNumber)
    {
        // Mountains is the fallback if desertType matches none of the cases below.
        GameObject[] platePrefabs = mountainsPrefabs;

        endPlate = ChooseEndPlate(desertType, desertNumber);
        // startPlates and endPlates are indexed by the enum's integer value, so their order must
        // match DesertType.
        startPlate = startPlates[(int)desertType];

        switch (desertType)
        {
            case GenerationManager.DesertType.MOUNTAINS:
                platePrefabs = mountainsPrefabs;
                break;

            case GenerationManager.DesertType.SAVANNA:
                platePrefabs = savannaPrefabs;
                break;

            case GenerationManager.DesertType.SANDDESERT:
                platePrefabs = desertPrefabs;
                // Only the first sand desert starts from the dedicated first start point instead
                // of the type's usual start plate.
                if (desertNumber == 1)
                    startPlate = firstStartPoint;
                break;
        }

        // Tiles are 150 units wide and centred in their slot: position 0 sits at x=75 and position
        // 3 at x=525, all at z=75.
        GameObject newPlate = Instantiate(platePrefabs[plateNumber], new Vector3(150 * position + 75, 0, 75), Quaternion.identity) as GameObject;
        newPlate.transform.SetParent(this.transform);
    }

    public void SetHarvester()
    {
        SetAtRandomPos(harvesterPrefab);
    }

    public void SetBorderControl()
    {
        Transform borderControl = SetAtRandomPos(boarderControlPrefab);
        BorderPatrolView controlViewer = borderControl.GetComponent<BorderPatrolView>();

        // The patrol roams within the model's map borders as soon as it has been placed out of
        // view.
        controlViewer.StartRoaming(Model.MapBorders);
    }

    /// <summary>
    /// Instantiates at the origin, then keeps drawing random positions from the model, each raised
    /// 5 units, until the instance's collider lies outside the main camera's view. Returns the
    /// instance parented to this view.
    /// </summary>
    Transform SetAtRandomPos(Transform prefab)
    {
        Transform newInstance = Instantiate(prefab, Vector3.zero, Quaternion.identity) as Transform;

        bool visible = true;

        while (visible)
        {
            Vector3 newPos = Model.CalculateRandomPosition();
            newPos += Vector3.up * 5;
            newInstance.position = newPos;

            visible = CheckTeleportIntoCamera(newInstance.gameObject);
        }

        newInstance.SetParent(this.transform);
        return newInstance;
    }

    /// <summary>
    /// Used when restoring from a save: places the prefab at the stored position without the
    /// visibility check.
    /// </summary>
    Transform LoadAtPos(Transform prefab, Vector3 position)
    {
        Transform newInstance = Instantiate(prefab, position, Quaternion.identity) as Transform;
        newInstance.SetParent(this.transform);
        return newInstance;
    }

    /// <summary>
    /// The fifth desert ends in its type's last city; every other desert number ends on the regular
    /// end plate.
    /// </summary>
    public Transform ChooseEndPlate(GenerationManager.DesertType desertType, int desertNumber)
    {
        if (desertNumber == 5)
            return lastCities[(int)desertType];
        else
            return endPlates[(int)desertType];
    }

    /// <summary>
    /// numOfPlates tiles cover x from 0 to 150*numOfPlates. The end plate is therefore centred just
    /// past the last tile (x=525 for 3 tiles), and the start plate just before the first, at x=-75.
    /// </summary>
    public void PlaceEndPlate(int numOfPlates)
    {
        Transform theEndPlate = Instantiate(endPlate, new Vector3(150 * numOfPlates + 75, 0, 75), Quaternion.identity) as Transform;
        theEndPlate.SetParent(this.transform);

        Transform theStartPlate = Instantiate(startPlate, new Vector3(-75, 0, 75), Quaternion.identity) as Transform;
        theStartPlate.SetParent(this.transform);
    }

    public void StartCamera(int length)
    {
        DesertMapCamera mapCam = GetComponent<DesertMapCamera>();
        // The camera needs the map length to compute its limits before it is activated.
        mapCam.CalculateMinMax(length);
        mapCam.Activate();
    }

    public void StartGrid()
    {
        DesertGridMover gridMover = GetComponent<DesertGridMover>();
        gridMover.StartGrid();
    }

    /// <summary>
    /// Picks a quest of the requested kind deterministically from the hash and builds its event
    /// site at position.
    /// </summary>
    public void PlaceEvents(Vector3 position, uint hash, GenerateDesertModel.QuestType questType, int desertNumber)
    {
        CheckForQuestDatabase();

        Quest theQuest = ChooseQuest(questType, desertNumber, hash);

        InstantiateEvent(theQuest, position);
    }

    /// <summary>
    /// Follow-up quests are looked up directly by ID and do not go through the unused-quest pools.
    /// </summary>
    public void PlaceSequel(Vector3 position, int questID)
    {
        CheckForQuestDatabase();

        Quest theQuest = questDatabase.QuestByID(questID);

        InstantiateEvent(theQuest, position);
    }

    void InstantiateEvent(Quest myQuest, Vector3 position)
    {
        // The quest's eventMesh is the index of its prefab in eventPrefabs.
        GameObject newEvent = Instantiate(eventPrefabs[myQuest.eventMesh], position, Quaternion.identity) as GameObject;

        if (newEvent != null && this.transform != null)
            newEvent.transform.SetParent(this.transform);
        else
            Debug.Log("Can't parent new event: '" + newEvent + "' to: " + this.transform);

        // The trigger may sit on a child of the event prefab, hence the search in children.
        DesertEventTrigger newTrigger = newEvent.GetComponentInChildren<DesertEventTrigger>();
        newTrigger.SetQuest(myQuest);
    }

    public void InstantiateHiddenItem(Vector3 position)
    {
        GameObject newHiddenItem = Instantiate(hiddenItemPrefab, position, Quaternion.identity) as GameObject;

        if (newHiddenItem != null && this.transform != null)
        {
            newHiddenItem.transform.SetParent(this.transform);
            HiddenItem createdItem = newHiddenItem.GetComponent<HiddenItem>();
            createdItem.SetItems();
        }
        else
            Debug.Log("Can't parent new hidden item: '" + newHiddenItem + "' to: " + this.transform);
    }

    public void PlaceClouds(Vector3 position, uint hash, Vector3 direction, KeyValuePair<Vector2, Vector2> border)
    {
        // Maps the hash's last two decimal digits onto a prefab index from 0 to Length-1. With 5
        // prefabs and hash 1234: 34 gives 4/100*34=1.36, which rounds to 1.
        int elementNumber = Mathf.RoundToInt((cloudPrefabs.Length - 1) / 100f * (hash % 100));

        GameObject cloud = Instantiate(cloudPrefabs[elementNumber], position, Quaternion.identity) as GameObject;
        cloud.transform.SetParent(this.transform);
        CloudMovement cloudMovement = cloud.GetComponent<CloudMovement>();

        cloudMovement.Activate(direction, border);
        // Records which prefab index the cloud came from; LoadDesert rebuilds clouds from the same
        // kind of index.
        cloudMovement.CloudType = elementNumber;
    }

    /// <summary>
    /// Returns true when the spot is free. Five downward rays of length 100 are cast from 100 units
    /// above pos: one at the centre and one each 5 units left, right, forward and back. All must
    /// miss layers 10 and 11; a single hit marks the spot as blocked.
    /// </summary>
    public bool CheckObstacles(Vector3 pos)
    {
        LayerMask mask = (1 << 10) | (1 << 11);

        Vector3 origin = pos + Vector3.up * 100;
        Debug.DrawLine(origin, origin - Vector3.up * 100, Color.gray, 10);

        if (Physics.Raycast(origin, -Vector3.up, 100, mask) == true)
            return false;

        if (Physics.Raycast(origin + Vector3.left * 5, -Vector3.up, 100, mask) == true)
            return false;

        if (Physics.Raycast(origin + Vector3.right * 5, -Vector3.up, 100, mask) == true)
            return false;

        if (Physics.Raycast(origin + Vector3.forward * 5, -Vector3.up, 100, mask) == true)
            return false;

        if (Physics.Raycast(origin - Vector3.forward * 5, -Vector3.up, 100, mask) == true)
            return false;

        return true;
    }

    /// <summary>
    /// Rejects a position within 35 units of the player; 1225 is 35 squared, so comparing squared
    /// lengths avoids a square root. A point 30 units away gives 900 &lt; 1225 and returns false.
    /// The drawn lines are debug output only.
    /// </summary>
    public bool CheckCloudPlayerDistance(Vector3 pos)
    {
        var dir = (playerTransform.position - pos);
        Debug.DrawLine(playerTransform.position, playerTransform.position + Vector3.up * 100, Color.magenta, 5);

        if (dir.sqrMagnitude < 1225)
        {
            var dirBalloon = playerTransform.position - dir.normalized * 35;
            dirBalloon.y = playerTransform.position.y;
            Debug.DrawLine(playerTransform.position, dirBalloon, Color.red, 5);
            Debug.DrawLine(pos, pos + Vector3.up * 100, Color.red, 5);
            return false;
        }
        Debug.DrawLine(pos, pos + Vector3.up * 100, Color.green, 5);
        return true;
    }

    public int PlatePrefabLength
    {
        // Counts the sand desert tile prefabs.
        get { return desertPrefabs.Length; }
    }

    /// <summary>
    /// Rebuilds a saved desert from SaveFile.current in a fixed order: quest sites, clouds,
    /// harvesters, patrols, hidden items, then the player's position and rotation. Clouds get the
    /// direction and border passed in, and patrols take their borders from Model.
    /// </summary>
    public void LoadDesert(Vector3 direction, KeyValuePair<Vector2, Vector2> border)
    {
        List<KeyValuePair<int, SerializedVector3>> theQuests = SaveFile.current.QuestList;
        CheckForQuestDatabase();
        foreach (KeyValuePair<int, SerializedVector3> element in theQuests)
        {
            GameObject newEvent = Instantiate(eventPrefabs[questDatabase.QuestByID(element.Key).eventMesh], element.Value.Vector3, Quaternion.identity) as GameObject;
            newEvent.transform.SetParent(this.transform);
            DesertEventTrigger newTrigger = newEvent.GetComponentInChildren<DesertEventTrigger>();
            // This trigger receives the stored quest ID, not a Quest object.
            newTrigger.SetQuest(element.Key);
        }

        List<KeyValuePair<int, SerializedVector3>> theClouds = SaveFile.current.CloudList;
        foreach (KeyValuePair<int, SerializedVector3> element in theClouds)
        {
            GameObject cloud = Instantiate(cloudPrefabs[element.Key], element.Value.Vector3, Quaternion.identity) as GameObject;
            cloud.transform.SetParent(this.transform);
            CloudMovement cloudMovement = cloud.GetComponent<CloudMovement>();
            cloudMovement.Activate(direction, border);
            cloudMovement.CloudType = element.Key;
        }

        List<SerializedVector3> harvesters = SaveFile.current.MapHarvesters;
        foreach (SerializedVector3 element in harvesters)
        {
            LoadAtPos(harvesterPrefab, element.Vector3);
        }

        List<SerializedVector3> borderControls = SaveFile.current.PatrolList;
        foreach (SerializedVector3 element in borderControls)
        {
            Transform borderControl = LoadAtPos(boarderControlPrefab, element.Vector3);
            BorderPatrolView controlViewer = borderControl.GetComponent<BorderPatrolView>();
            Debug.Log("Map borders: " + Model.MapBorders);
            controlViewer.StartRoaming(Model.MapBorders);
        }

        List<KeyValuePair<int[], SerializedVector3>> theItems = SaveFile.current.HiddenItemsList;
        // The hidden item list may be null in a save, so it is checked; the other lists are read
        // as they are.
        if (theItems != null)
        {
            foreach (KeyValuePair<int[], SerializedVector3> element in theItems)
            {
                GameObject newHiddenItem = Instantiate(hiddenItemPrefab, element.Value.Vector3, Quaternion.identity) as GameObject;

                if (newHiddenItem != null && this.transform != null)
                {
                    newHiddenItem.transform.SetParent(this.transform);
                    HiddenItem createdItem = newHiddenItem.GetComponent<HiddenItem>();
                    // Items come back with their saved int array contents instead of a fresh
                    // SetItems roll.
                    createdItem.LoadItems(element.Key);
                }
                else
                    Debug.Log("Can't parent new hidden item: '" + newHiddenItem + "' to: " + this.transform);
            }
        }

        PositionPlayer(SaveFile.current.playerPosRot.Key.Vector3, SaveFile.current.playerPosRot.Value.Vector3);
    }

    /// <summary>
    /// Moves the player back to the configured start pose and destroys every object tagged Cloud in
    /// the scene, not only those under this view.
    /// </summary>
    public void ResetOnDeportation()
    {
        PositionPlayer(ValueSettings.PLAYER_START_POSITION, ValueSettings.PLAYER_START_ROTATION);

        GameObject[] clouds = GameObject.FindGameObjectsWithTag("Cloud");
        foreach (GameObject element in clouds)
        {
            Destroy(element);
        }
    }

    void PositionPlayer(Vector3 position, Vector3 rotation)
    {
        playerTransform.position = position;
        playerTransform.rotation = Quaternion.Euler(rotation);
        DesertPlayerController playerController = playerTransform.GetComponent<DesertPlayerController>();
        // The controller is told only after the transform has moved, so the start positions it
        // stores match the new pose.
        playerController.SetStartPositions();
    }

    /// <summary>
    /// Takes the unused pool for the quest type; story quests have one pool per desert, indexed
    /// desertNumber-1. The pool is refilled through the database when empty, then an entry is
    /// picked from the hash's last three digits and marked used. Example: with 10 left and hash
    /// 5678, 678 gives 9/1000*678=6.1, so index 6.
    /// </summary>
    Quest ChooseQuest(GenerateDesertModel.QuestType questType, int desertNumber, uint hash)
    {
        List<int> questList;

        if (questType == GenerateDesertModel.QuestType.STORY)
        {
            if (questDatabase.UnusedStoryLists[desertNumber - 1].Count <= 0)
            {
                Debug.Log("No Stories for desert '" + desertNumber + "' left, reshuffeling.");
                questDatabase.ResetUnusedExtern(Quest.QuestType.PointOfInterest, true);
            }

            questList = questDatabase.UnusedStoryLists[desertNumber - 1];

        }
        else if (questType == GenerateDesertModel.QuestType.POI)
        {
            if (questDatabase.UnusedQuestList.Count <= 0)
            {
                Debug.Log("No POI left, reshuffeling.");
                questDatabase.ResetUnusedExtern(Quest.QuestType.PointOfInterest, false);
            }

            questList = questDatabase.UnusedQuestList;

        }
        else
        {
            if (questDatabase.UnusedREs.Count <= 0)
            {
                Debug.Log("No REs left, reshuffeling.");
                questDatabase.ResetUnusedExtern(Quest.QuestType.RandomEncounter, false);
            }

            questList = questDatabase.UnusedREs;
        }

        int number = Mathf.RoundToInt((questList.Count - 1) / 1000f * (hash % 1000));

        Quest returnValue = questDatabase.QuestByID(questList[number]);

        questDatabase.AddToUsed(questList[number]);

        return returnValue;
    }

    /// <summary>
    /// The database is fetched only once, and only when quests are first needed.
    /// </summary>
    void CheckForQuestDatabase()
    {
        if (questDatabase == null)
            questDatabase = GetScripts.GetGameMasterModel().QuestDatabase;

    }

    /// <summary>
    /// Returns true when the bounds of the first collider in the object's hierarchy intersect the
    /// main camera's frustum planes; this tests bounds, not occlusion.
    /// </summary>
    bool CheckTeleportIntoCamera(GameObject testObject)
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);

        Collider objectCollider = testObject.GetComponentInChildren<Collider>();

        if (objectCollider == null)
        {
            Debug.LogError("No collider on: " + testObject + " while checking visibility on camera!");
        }

        if (GeometryUtility.TestPlanesAABB(planes, objectCollider.bounds))
        {
            return true;
        }
        return false;
    }
}
