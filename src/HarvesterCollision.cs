/*
 * Ends the game with the AMELIA game-over reason when a Player-tagged object enters this trigger.
 */
using UnityEngine;

public class HarvesterCollision : MonoBehaviour
{
	
	public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player")
        {
            GetScripts.GetGameMasterModel().StartGameOver(GameMasterModel.GameOverReason.AMELIA);
        }
    }
}
