/*
 * Spawns the dust and sandstorm effect prefabs once at Start, three units above this object, and
 * parents them to it so they move with it.
 */
using UnityEngine;

public class ParticleEffectsDesert : MonoBehaviour
{
    public GameObject dustEffect;
    public GameObject sandStormEffect;

    // Use this for initialization
    void Start () 
    {
        InstantiateEffect(dustEffect);
        InstantiateEffect(sandStormEffect);
    }
	
    private void InstantiateEffect(GameObject effect)
    {
        GameObject effectInstance = Instantiate(effect, transform.position + Vector3.up * 3, Quaternion.identity) as GameObject;
        effectInstance.transform.SetParent(transform);
    }
}
