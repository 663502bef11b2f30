/*
 * Collider on the map that starts a quest when the player walks in. It only does so while active,
 * while the game master allows a state switch, and in MAP or TUTORIAL state. It then plays a sound
 * and destroys the assigned object. A scout-bird contact raises OnScoutCollision separately,
 * whether or not the trigger is active.
 */
using UnityEngine;
using System;

/// <summary>
/// Desert event trigger.cs
/// This class should be called by the collider
/// </summary>
public class DesertEventTrigger : MonoBehaviour, IDesertFader {

	public Quest myQuest;
	public GameObject myGameObject;
	public AudioClip myAudio;
	private IGameMasterModel gmm;
	private bool isActive;

    public event Action OnScoutCollision;

	public void Awake() {
		gmm = GetScripts.GetGameMasterModel();
	}

	/// <summary>
	/// Assigning a quest is the only step here that turns the trigger on.
	/// </summary>
	public void SetQuest(Quest myQuest) {
		this.myQuest = myQuest;
		isActive = true;
	}

	public void SetQuest(int questID) {
		SetQuest(GetScripts.GetGameMasterModel().QuestDatabase.QuestByID(questID));
	}

	public void SetActive(bool isActive) {
		this.isActive = isActive;
	}

	// Trigger that starts the event
	public void OnTriggerEnter(Collider other) {
		if (other.transform.tag == "Player" && gmm.CanSwitchState && isActive) {
			if(gmm.GameState == GameMasterModel.GameStates.MAP || gmm.GameState == GameMasterModel.GameStates.TUTORIAL) {
				myQuest.StartEvent(this.transform.position);
				PrototypeSound.Current.FadeBack(1, 1);
				AudioManagerModel.Current.Play(myAudio, Vector3.zero, AudioManagerModel.AudioType.SFX2D);
				// This destroys myGameObject, which can differ from this component's own object.
				Destroy(myGameObject);
			}
		}

        if (other.gameObject.tag == "ScoutBird")
        {
            if (OnScoutCollision != null)
            {
                OnScoutCollision();
            }
        }
	}

}
