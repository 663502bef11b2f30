/*
 * When the player enters the city trigger in MAP state, it opens a city for deserts 0–4 and the
 * final stage from desert 5 on. In any other state it raises OnEndTutorial instead.
 */
using UnityEngine;
using System;

public class CityTrigger : MonoBehaviour {
	
	public static event Action OnEndTutorial;

	public void OnTriggerEnter(Collider other) {
		if(other.transform.tag == "Player") {

			IGameMasterModel gmm = GetScripts.GetGameMasterView().Model;
			
			if(gmm.GameState == GameMasterModel.GameStates.MAP) {

				if(gmm.GenerationManager.CurrentDesertNumber < 5)
				{
					gmm.StartCity();
				}
				else
				{
					gmm.StartFinalStage();
				}
			} else {
				if (OnEndTutorial != null) {
					OnEndTutorial();
				}
			}
		}
	}
}
