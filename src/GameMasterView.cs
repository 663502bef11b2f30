/*
 * Builds and tears down the game's scenes when the model asks. Awake creates the model and removes
 * the UI that doesn't suit the screen, and the model then drives the Create, Activate, Deactivate
 * and Destroy calls. While the glider game runs, the desert or tutorial stays alive but hidden,
 * and the main and second cameras are toggled so that only one is active. Glider and tutorial
 * teardown run as coroutines that report back to the model once the objects are gone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMasterView : GameStatusListenerMono, IGameMasterView
{
	private	IGameMasterModel 		_model;
	public	GameObject				desertPrefab;
	private GameObject 				desertInstance;
	public	GameObject				gliderPrefab;
	private	GameObject				gliderInstance;
	public	GameObject 				tutorialPrefab;
	private GameObject				tutorialInstance;
	public	GameObject 				mainCamera;
	private	GameObject				secondCamera;
	public 	GameObject				tabletUI;
	public	GameObject				phoneUI;
	
	public	GameMasterView()	: base()
	{
	}
	
	/// <summary>
	/// Runs before OnEnable, so the model already exists when OnEnable registers it as the status
	/// source.
	/// </summary>
	public void Awake()
	{
		_model	= new GameMasterModel(this);

		SetUI();
	}
	
	public void Start()
	{
		_model.StartSplash();
		Debug.Log("-----> OS: " + Application.platform + " ----- Language: " + Application.systemLanguage);
	}
	
	public void OnEnable()
	{
		SetupGameStatusListener(_model);
		CityTrigger.OnEndTutorial += _model.StopTutorial;
	}
	
	public void OnDisable()
	{
		TearDownGameStatusListener();
		CityTrigger.OnEndTutorial -= _model.StopTutorial;
	}
	
	private void SetUI()
	{
		if (IsPhone())
		{
			// DestroyImmediate removes the unused UI within this Awake rather than at the end of
			// the frame.
			DestroyImmediate(tabletUI);
		}
		else
		{
			DestroyImmediate(phoneUI);
		}
	}
	
	public bool IsPhone()
	{
		// Dividing pixels by dots per inch gives inches. For example, 750x1334 at 326 dpi is 2.30
		// by 4.09 inches, a 4.69-inch diagonal, so it counts as a phone. A dpi of 0 makes the
		// sizes infinite, so the device counts as a tablet.
		var height 	= Screen.height / Screen.dpi;
		var width 	= Screen.width / Screen.dpi;

		var diagonalInches = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));

		return diagonalInches < 5;
	}	
	
	public IGameMasterModel Model		{ get { return _model; } }
	
	public void CreateDesert()
	{
		// Any earlier desert is removed first so that only one instance is tracked.
		if (desertInstance != null)
		{
			DestroyImmediate(desertInstance);
		}

		desertInstance			= Instantiate(desertPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		GenerateDesertView desertView	= desertInstance.GetComponent<GenerateDesertView>();
		
		desertView.Model	= new GenerateDesertModel(_model, desertView);
		desertView.Model.GenerateDesert();
	}
	
	public void LoadDesert()
	{
		desertInstance			= Instantiate(desertPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		GenerateDesertView desertView	= desertInstance.GetComponent<GenerateDesertView>();
		
		desertView.Model	= new GenerateDesertModel(_model, desertView);
		desertView.Model.LoadDesert();
	}
	
	public void ResetOnDeportation()
	{
		GenerateDesertView desertView 	= desertInstance.GetComponent<GenerateDesertView>();
		GenerateDesertModel desertModel = desertView.Model;
		
		desertModel.ResetOnDeportation();
	}

	public void CreateTutorial()
	{
		tutorialInstance = Instantiate(tutorialPrefab, new Vector3(0,0,75), Quaternion.identity) as GameObject;
	}
	
	public void CreateGliderGame()
	{
		gliderInstance		= CreateSecondaryInstance (gliderPrefab);
	}
	
	public void DeactivateDesert()
	{
		mainCamera.SetActive(false);

		if (desertInstance != null)
		{
			desertInstance.SetActive(false);
		}
	}

	public void ActivateDesert()
	{
		if (desertInstance != null)
		{
			desertInstance.SetActive(true);
		}

		ActivateMainCamera();
	}
	
	public void DeactivateGlider()
	{
		if (gliderInstance != null)
		{
			gliderInstance.SetActive(false);
		}
	}
	
	public void DeactivateTutorial()
	{
		if (tutorialInstance != null)
		{
			tutorialInstance.SetActive(false);
		}
	}
	
	public void ActivateMainCamera()
	{
		mainCamera.SetActive(true);

		if (secondCamera != null)
		{
			secondCamera.SetActive(false);
		}
	}
	
	public void DeactivateMainCamera()
	{
		if (secondCamera != null)
		{
			secondCamera.SetActive(true);
		}

		mainCamera.SetActive(false);
	}

	private GameObject CreateSecondaryInstance(GameObject prefab)
	{
		// Hides the desert, or the tutorial when there is no desert; both stay alive so
		// DestroyGliderGameCoroutine can show them again.
		if (desertInstance != null)
		{
			desertInstance.SetActive(false);
		}
		else
		{
			tutorialInstance.SetActive(false);
		}

		GameObject instance = Instantiate (gliderPrefab, Vector3.zero, Quaternion.identity) as GameObject;

		// GameObject.Find only sees active objects and runs after the instantiation, so the camera
		// is looked up in the scene as it stands at this point.
		secondCamera		= GameObject.Find ("SecondCamera");
		
		DeactivateMainCamera ();
		
		return instance;
	}

	public void DestroyGliderGame()
	{
		StartCoroutine(DestroyGliderGameCoroutine());
	}
	
	private IEnumerator	DestroyGliderGameCoroutine()
	{
		if (gliderInstance != null)
		{
			Destroy(gliderInstance);
			// Destroy takes effect at the end of the frame, so waiting keeps the glider's objects
			// from coexisting with the reactivated desert.
			yield return new WaitForEndOfFrame();
		}

		// Reactivate gameplay
		if (desertInstance != null)
		{
			desertInstance.SetActive(true);
		}
		else if (tutorialInstance != null)
		{
			tutorialInstance.SetActive(true);
		}

		ActivateMainCamera();
		// The model is told only after the scene and camera are restored.
		Model.OnGliderStopped();
	}
		
	public void StopTutorial()
	{
		StartCoroutine(DestroyTutorial());
	}
	
	private IEnumerator DestroyTutorial()
	{
		if (tutorialInstance != null)
		{
			Destroy(tutorialInstance);
		}

		// Waits past the end of the frame, when the Destroy has taken effect, before the model
		// continues.
		yield return new WaitForEndOfFrame();

		Model.ContinueAfterTutorial();
	}
	
	public override void Reset()
	{
		if (desertInstance != null)
		{
			Destroy(desertInstance);
		}

		if (gliderInstance != null)
		{
			Destroy(gliderInstance);
		}
		
		if (tutorialInstance != null)
		{
			Destroy(tutorialInstance);
		}
	}

	public void CreateItemDatabase(ItemDatabase idb)
	{
		// Each item's icon is looked up by its itemID in the shared sprite list.
		ItemSpriteList list = GetScripts.GetItemSprites();

		foreach(Item it in idb.ItemList)
		{
			it.itemIcon = list.SpriteByID(it.itemID);
		}
	}
}
