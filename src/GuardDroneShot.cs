/*
 * Projectile fired by guard drones: it plays a launch sound when created and moves forward 40
 * units per second, but only while the game is in the GLIDER state. On trigger contact it takes
 * one health point from the player, destroys an Enemy-tagged object together with itself, or
 * explodes on layer-10 objects other than the drone that fired it. BorderZone contact removes it
 * after five seconds.
 */
using UnityEngine;

public class GuardDroneShot : MonoBehaviour
{
    private IGameMasterModel gmm;
    public AudioClip explosionAudio;
    public AudioClip[] crashSounds;
    public GameObject hitParticles;
    public GameObject hitParticlesSmall;

    [System.NonSerialized] public GameObject initiator;

    public void Awake()
    {
        gmm = GetScripts.GetGameMasterView().Model;
        AudioManagerModel.Current.Play(explosionAudio, transform.position, AudioManagerModel.AudioType.SFX3D, false);
    }

    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            GetScripts.GetGameMasterView().Model.StatsManager.HealthGlider.ChangeCurrentHealth(-1);
            AudioManagerModel.Current.Play(crashSounds[Random.Range(0, crashSounds.Length)], transform.position, AudioManagerModel.AudioType.SFX3D);
            GameObject particles = Instantiate(hitParticlesSmall, transform.position, Quaternion.identity) as GameObject;
            Destroy(particles, 3f);
            Destroy(gameObject);
        }
        else if(other.gameObject.tag == "Enemy")
        {
            AudioManagerModel.Current.Play(crashSounds[Random.Range(0, crashSounds.Length)], transform.position, AudioManagerModel.AudioType.SFX3D);
            GameObject particles = Instantiate(hitParticles, transform.position, Quaternion.identity) as GameObject;
            Destroy(particles, 5f);
            Destroy(other.gameObject);
            Destroy(gameObject);
        }
        else if(other.gameObject.layer == 10 && other.gameObject != initiator)
        {
            GameObject particles = Instantiate(hitParticles, transform.position, Quaternion.identity) as GameObject;
            Destroy(particles, 5f);
            Destroy(gameObject);
        }
        else if(other.gameObject.tag == "BorderZone")
        {
            // The shot is not destroyed at once, so it keeps flying for five more seconds past the
            // border.
            Destroy(gameObject, 5f);
        }
    }

    private void Update()
    {
        if (gmm.GameState != GameMasterModel.GameStates.GLIDER)
            return;
        transform.Translate( Vector3.forward * 40f * Time.deltaTime);
    }
}
