/*
 * Test menu: a toggle button shows or hides the cheat buttons. Those buttons, like the G, C, W and
 * F keys, call the game master model to jump to the pre-glider, city or final stage, or to add
 * water. Holding Home, Escape or Menu quits the application, even when isActive is false.
 */
using UnityEngine;

public class Cheats : MonoBehaviour {

	public GameObject[] cheatButtons;
	private bool cheatsActive;

	public bool isActive;
	
	private IGameMasterModel gmm;

    // Use this for initialization
    public void Start () {
		gmm = GetScripts.GetGameMasterModel();

		cheatsActive = false;
		// Buttons start hidden, and isActive gates both showing them and the hotkeys.
		ToggleCheats(cheatsActive);
    }

	public void ButtonToggleCheats()
	{
		if(isActive)
		{
			cheatsActive = !cheatsActive;
			
			ToggleCheats(cheatsActive);
		}
	}
	
	private void ToggleCheats(bool targetState)
	{
		foreach (GameObject button in cheatButtons){
			button.SetActive(targetState);
		}
	}
    
	public void StartPreGlider()
	{
		gmm.StartPreGlider();
	}
	
	public void StartCity()
	{
		gmm.StartCity();
	}
	
	public void AddWater()
	{
		// Each call adds 5 to the current water.
		gmm.StatsManager.WaterManager.ChangeCurrentWater(5f);
	}
	
	public void StartEndGame()
	{
		gmm.StartFinalStage();
	}
	
    // Update is called once per frame
    void Update () {
		if (Input.GetKey(KeyCode.Home) || Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Menu))
		{
		    Application.Quit();
		    return;
		}

		if(!isActive)
			return;

		if (Input.GetKeyDown(KeyCode.G))
		{
			StartPreGlider();
		}

		if (Input.GetKeyDown(KeyCode.C))
		{
			StartCity();
		}

		if (Input.GetKeyDown(KeyCode.W))
		{
			AddWater();
		}

		if (Input.GetKeyDown(KeyCode.F))
		{
			StartEndGame();
		}
	}
}
