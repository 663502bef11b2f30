/*
 * Hidden item cache that the scout bird reveals and the player can then collect. A scout contact
 * plays the particles for three seconds and permanently sets isActive. After that, a player
 * contact in a switchable state raises OnHiddenItem, plays a sound and destroys the cache. Leaving
 * MAP state stops the particles. The item IDs come either from SetItems, which rolls them from the
 * shared hash sequence, or from LoadItems.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HiddenItem : GameStatusListenerMono{
	
	public int[] items {get; private set;}

	public AudioClip myAudio;

    public ParticleSystem[] allParticles;

	private bool isActive = false;

	public static event EventHandler< EventArgs > OnHiddenItem;
	/// <summary>
	/// Static, so every cache draws from one sequence. It is seeded at desert number × 10 only
	/// while it is still 0.
	/// </summary>
	private static int hashCounter = 0;

	public void Awake() {
		SetupGameStatusListener(GetScripts.GetGameMasterModel());
		if(hashCounter == 0) {
			hashCounter = gameMasterModel.GenerationManager.CurrentDesertNumber*10;
		}
	}
	
	public void OnDestroy() {
		TearDownGameStatusListener();
	}

	public override void HandleGameStateAll(GameMasterModel.GameStates newState) {
		if (newState != GameMasterModel.GameStates.MAP && isActive) {
			Hide();
		}
	}

	// Trigger that starts the event
	public void OnTriggerEnter(Collider other) {
		if (other.transform.tag == "Player" && isActive && gameMasterModel.CanSwitchState) {
			if(OnHiddenItem != null) {					
				OnHiddenItem(this, new EventArgs());
                AudioManagerModel.Current.Play(myAudio, Vector3.zero, AudioManagerModel.AudioType.SFX2D);
                // The cache is only destroyed when some handler is subscribed to OnHiddenItem.
                Destroy(this.gameObject);
			}
		}

		if (other.gameObject.tag == "ScoutBird") {
			// The reference to the running coroutine blocks a second three-second activation while
			// one is already playing.
			if (currentActivation == null) {
				currentActivation = Activate();
				StartCoroutine(currentActivation);
			}

			if (!isActive) {
				isActive = true;
			}
		}
	}

	public void SetItems() {
		List<Item> possibleItems = new List<Item>();
		
		int amount = 1;
		// The range is inclusive: desert 2 pools items of value 0 to 4.
		for (int i = 0; i <= gameMasterModel.GenerationManager.CurrentDesertNumber*2; i++) {
			possibleItems.AddRange(gameMasterModel.ItemDataBase.ItemsByValue(i));
		}

		// This flips one hash coin per desert level. Desert 2 gives 1 to 3 items before the clamp.
		for (int i = 0; i < gameMasterModel.GenerationManager.CurrentDesertNumber; i++) {
			if(GetHash()%2 == 0) {
				amount++;
			}	
		}
		amount = Mathf.Clamp(amount, 1, 4);


		float allItemValue = 0;
		List<int> itemList = new List<int>(); //list containing the itemIDs of the saved items

		for (int i = 0; i < amount; i++)
		{
			// Maps hash%100 onto the list. With 10 items and 97, 10/100*97 = 9.7 rounds to 10,
			// which the next line caps at 9.
			int randomPick = Mathf.RoundToInt(possibleItems.Count/100f * (GetHash()%100f));
			randomPick = Mathf.Min(randomPick, possibleItems.Count - 1);

			// The budget is desert number × 20 water, so desert 2 allows 40. At desert 0 only
			// items worth 0 fit.
			if (allItemValue + possibleItems[randomPick].waterWorth <= gameMasterModel.GenerationManager.CurrentDesertNumber *20f) //checks if the current item and all other items that will be added won't be more than currDesert * waterFilledPerDesert
			{
				allItemValue += possibleItems[randomPick].waterWorth;
				itemList.Add(possibleItems[randomPick].itemID);
			}
			else
			{
				// Later picks are not tried once one item overshoots, so a cache can hold fewer
				// than amount items.
				break; //if the summed water value would get to high, we break out
			}
		}

		items = itemList.ToArray();
	}

	public void LoadItems(int[] itemList) {
		items = itemList;
	}

	private uint GetHash() {
		hashCounter++;
		return gameMasterModel.GenerationManager.ReturnHash(hashCounter);
	}

    private IEnumerator currentActivation;

    IEnumerator Activate()
    {
        foreach (ParticleSystem ps in allParticles)
        {
            ps.Play();
        }

        yield return new WaitForSeconds(3);

        Hide();

        currentActivation = null;

    }

    private void Hide()
    {
        foreach (ParticleSystem ps in allParticles)
        {
            ps.Stop();
        }

    }

}
