/*
 * Model side of the glider phase: it listens for game-state changes, sets up the view once on the
 * first GLIDER state and stops spawning on any other state. It also keeps a lazily fetched cloud
 * list that drones query and shrink as they claim clouds, and it forwards guard-drone and player
 * requests to the view.
 */
using UnityEngine;
using System.Collections.Generic;

public class GliderGameManagerModel : GameStatusListener
{
    /// <summary>
    /// Static, so the hash index keeps advancing across all instances and each call asks for a new
    /// value.
    /// </summary>
    private static int rngCounter;

    private GliderGameManagerView _view;
    private List<CS_Cloud> _cloudList;
    private bool setupDone;

    public GliderGameManagerModel(GliderGameManagerView view)
    {
        _view = view;
        gameMasterModel = GetScripts.GetGameMasterModel();
        SetupGameStatusListener(gameMasterModel);

    }

    public void Reset()
    {
        TearDownGameStatusListener();
    }

    override public void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.GLIDER)
        {
            if (!setupDone)
            {
                _view.Setup((int)gameMasterModel.GenerationManager.CurrentDesertType);
                _view.StartSpawning();
                _view.SetRandomObstacles(gameMasterModel.IsTutorial);
                setupDone = true;
            }
        }
        else
        {
            _view.StopSpawning();
        }
    }

    public CS_Cloud GetClosestCloud(Vector3 startPos)
    {
        // The list is fetched from the view on the first query only; after that, removals made by
        // drones act on this cached list.
        if (_cloudList == null)
        {
            _cloudList = _view.GetCloudList();
        }
        if (_cloudList.Count > 0)
        {
            return _view.GetClosestCloud(startPos, _cloudList);
        }
        else
        {
            return null;
        }
    }

    public void RemoveCloud(CS_Cloud cloud)
    {
        if (_cloudList.Contains(cloud))
        {
            _cloudList.Remove(cloud);
        }
    }

    public bool HasCloud(CS_Cloud cloud)
    {
        if (_cloudList.Contains(cloud))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public List<CS_Cloud> GetCloudList
    {
        get { return _cloudList; }
    }

    public void RequestGuardDrone(Vector3 targetPos)
    {
        _view.RequestGuardDrone(targetPos);
    }

    public GameObject GetPlayer
    {
        get { return _view.GetPlayer(); }
    }

    public bool ActivateRandomObstacle()
    {
        rngCounter++;
        uint rng = gameMasterModel.GenerationManager.ReturnHash(rngCounter);
        // Worked example: with desert number 3 the threshold is 30, so hash values whose remainder
        // mod 100 is 0 through 30 (31 of 100) return true; desert number 1 or lower never returns
        // true.
        if ((rng % 100) <= gameMasterModel.GenerationManager.CurrentDesertNumber * 10 && gameMasterModel.GenerationManager != null && gameMasterModel.GenerationManager.CurrentDesertNumber > 1)
        {
            return true;
        }
        return false;
    }
}
