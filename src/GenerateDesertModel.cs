/*
 * Decides what a desert holds and tells its GenerateDesertView where to put it. The desert is a
 * row of 150-unit plates along x between a start and an end plate; it grows by one plate per
 * desert number. All choices come from the GenerationManager's hash, read at fixed inputs for the
 * plates and the wind, and at a running counter for every other spot, so loading a desert rebuilds
 * the same plates. Quest sites and hidden items are spread over the map in equal slots along x.
 * Every spot is free of obstacles; sites, hidden items and clouds are also away from the player.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenerateDesertModel
{
	public enum QuestType
	{
		STORY,
		POI,
		RE
	}

	private const float PLATE_WIDTH = 150f;
	private const float BORDER_MARGIN = 10f;
	private const int SPOT_TRIES = 30;

	private IGameMasterModel gmm;
	private GenerateDesertView view;
	/// <summary>
	/// Hash input of the next random spot; every CalculateRandomPosition call advances it.
	/// </summary>
	private int hashCounter;

	public GenerateDesertModel(IGameMasterModel gmm, GenerateDesertView view)
	{
		this.gmm = gmm;
		this.view = view;
		hashCounter = HashBase + 1000;
	}

	/// <summary>
	/// Key = minimum (x, z), Value = maximum (x, z) of the plates between start and end plate.
	/// </summary>
	public KeyValuePair<Vector2, Vector2> MapBorders
	{
		get
		{
			return new KeyValuePair<Vector2, Vector2>(new Vector2(BORDER_MARGIN, BORDER_MARGIN),
				new Vector2(PLATE_WIDTH * NumOfPlates - BORDER_MARGIN, PLATE_WIDTH - BORDER_MARGIN));
		}
	}

	public void GenerateDesert()
	{
		int desertNumber = gmm.GenerationManager.CurrentDesertNumber;

		CreatePlates();
		// The camera moves to the player first, since harvesters and patrols are placed out of its view.
		view.StartCamera(NumOfPlates);

		List<int> sequels = gmm.QuestDatabase.PendingSequels;
		int slots = 1 + 3 * NumOfPlates + sequels.Count;
		int slot = 0;

		view.PlaceEvents(FreeSpot(slot++, slots), NextHash(), QuestType.STORY, desertNumber);

		for (int i = 0; i < NumOfPlates; i++)
		{
			view.PlaceEvents(FreeSpot(slot++, slots), NextHash(), QuestType.POI, desertNumber);
			view.PlaceEvents(FreeSpot(slot++, slots), NextHash(), QuestType.RE, desertNumber);
		}

		foreach (int questID in sequels)
		{
			view.PlaceSequel(FreeSpot(slot++, slots), questID);
		}
		sequels.Clear();

		for (int i = 0; i < NumOfPlates; i++)
		{
			view.InstantiateHiddenItem(FreeSpot(slot++, slots));
		}

		PlaceClouds();

		// Harvesters and border patrols appear from the second desert on, one patrol more per desert.
		if (desertNumber > 1)
		{
			view.SetHarvester();
		}

		for (int i = 1; i < desertNumber; i++)
		{
			view.SetBorderControl();
		}

		view.StartGrid();
	}

	/// <summary>
	/// The plates come from the same hashes as when the desert was generated; everything on them
	/// comes from SaveFile.current.
	/// </summary>
	public void LoadDesert()
	{
		CreatePlates();

		view.LoadDesert(WindDirection, MapBorders);

		view.StartCamera(NumOfPlates);
		view.StartGrid();
	}

	/// <summary>
	/// The view puts the player back at the start and destroys every cloud, so new ones are placed.
	/// </summary>
	public void ResetOnDeportation()
	{
		view.ResetOnDeportation();

		// The old clouds are destroyed only at the end of the frame, but the game is saved within
		// this frame; hidden, they are not recorded.
		foreach (GameObject cloud in GameObject.FindGameObjectsWithTag("Cloud"))
		{
			cloud.SetActive(false);
		}

		PlaceClouds();
	}

	public void TearDown()
	{
		view = null;
	}

	/// <summary>
	/// A new spot inside MapBorders on every call, free of obstacles unless every try hit one.
	/// </summary>
	public Vector3 CalculateRandomPosition()
	{
		KeyValuePair<Vector2, Vector2> border = MapBorders;
		return Spot(border.Key.x, border.Value.x, false);
	}

	private void CreatePlates()
	{
		int desertNumber = gmm.GenerationManager.CurrentDesertNumber;
		GenerationManager.DesertType desertType = gmm.GenerationManager.CurrentDesertType;

		for (int i = 0; i < NumOfPlates; i++)
		{
			uint hash = gmm.GenerationManager.ReturnHash(HashBase + i);
			view.CreateDesertPlates((int)(hash % (uint)view.PlatePrefabLength), i, desertType, desertNumber);
		}

		view.PlaceEndPlate(NumOfPlates);
	}

	private void PlaceClouds()
	{
		KeyValuePair<Vector2, Vector2> border = MapBorders;

		for (int i = 0; i < NumOfPlates; i++)
		{
			view.PlaceClouds(Spot(border.Key.x, border.Value.x, true), NextHash(), WindDirection, border);
		}
	}

	/// <summary>
	/// A spot in slot number slot of slots equal stretches along x.
	/// </summary>
	private Vector3 FreeSpot(int slot, int slots)
	{
		KeyValuePair<Vector2, Vector2> border = MapBorders;
		float width = (border.Value.x - border.Key.x) / slots;

		return Spot(border.Key.x + width * slot, border.Key.x + width * (slot + 1), true);
	}

	/// <summary>
	/// A spot between minX and maxX over the map's depth, retried until it is free of obstacles
	/// and, if awayFromPlayer, not next to the player; after the last try it is taken as it is.
	/// </summary>
	private Vector3 Spot(float minX, float maxX, bool awayFromPlayer)
	{
		KeyValuePair<Vector2, Vector2> border = MapBorders;
		Vector3 position = Vector3.zero;

		for (int tries = 0; tries < SPOT_TRIES; tries++)
		{
			position.x = Mathf.Lerp(minX, maxX, NextFraction());
			position.z = Mathf.Lerp(border.Key.y, border.Value.y, NextFraction());

			if (view.CheckObstacles(position) && (!awayFromPlayer || view.CheckCloudPlayerDistance(position)))
				break;
		}

		return position;
	}

	/// <summary>
	/// The clouds of one desert all drift the same way: along x, either way, with some sideways drift.
	/// </summary>
	private Vector3 WindDirection
	{
		get
		{
			uint hash = gmm.GenerationManager.ReturnHash(HashBase + 100);
			float x = hash % 2 == 0 ? 1f : -1f;
			float z = (hash / 2 % 1000) / 1000f - 0.5f;

			return new Vector3(x, 0, z).normalized;
		}
	}

	/// <summary>
	/// Desert 1 has 3 plates, desert 5 has 7.
	/// </summary>
	private int NumOfPlates
	{
		get { return 2 + gmm.GenerationManager.CurrentDesertNumber; }
	}

	/// <summary>
	/// Each desert number reads its own range of hash inputs.
	/// </summary>
	private int HashBase
	{
		get { return 10000 * gmm.GenerationManager.CurrentDesertNumber; }
	}

	private uint NextHash()
	{
		hashCounter++;
		return gmm.GenerationManager.ReturnHash(hashCounter);
	}

	private float NextFraction()
	{
		return (NextHash() % 1000) / 1000f;
	}
}
