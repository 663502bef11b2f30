/*
 * Picks random roam targets for a border patrol inside a rectangle and raises a static deportation
 * event. The view creates one model per StartRoaming call and asks it for the next target each
 * time a path ends. A static counter shared by every patrol feeds the game's hash function, so
 * each call advances a single sequence.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SampleClassLibrary;

public class BorderPatrolModel {
	
	private IGameMasterModel gmm;
	
	
	public static event Action OnDeportation;

	/// <summary>
	/// Key holds the minimum x/y corner and Value the maximum. The y component maps to world z.
	/// </summary>
	KeyValuePair<Vector2, Vector2> borders;
	
	public static int  hashNumber;

	public BorderPatrolModel(BorderPatrolView myView, IGameMasterModel gmm,  KeyValuePair<Vector2, Vector2> borders) {
		View = myView;
		this.gmm = gmm;
		this.borders =  borders;	
		Debug.Log("Borders x: "+borders.Key.x+" | "+ borders.Value.x);
	}

	public BorderPatrolView View { get; private set; }

	public Vector3 CalculateNextTarget() {	
		hashNumber++;
		uint hash = gmm.GenerationManager.ReturnHash(hashNumber);

		//X-Koordinaten
		float borderDistance = borders.Value.x-borders.Key.x;
		// Scales hash%1000 (0–999) across the span. For example, x from 0 to 500 with hash%1000 =
		// 250 gives 500/1000*250 = 125.
		float distanceX = (borderDistance/1000)*(hash%1000);
		distanceX = distanceX + borders.Key.x;

		hashNumber++;
		hash = gmm.GenerationManager.ReturnHash(hashNumber);

		//Y-Koordinaten
		borderDistance = borders.Value.y-borders.Key.y;
		float distanceZ = (borderDistance/1000)*(hash%1000);
		distanceZ = distanceZ + borders.Key.y;

		return new Vector3(distanceX, 0, distanceZ);
	}
	
	public void StartDeportation() {
		if (OnDeportation != null) {
			OnDeportation();
		}
	}
}
