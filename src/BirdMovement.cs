using UnityEngine;

public class BirdMovement : MonoBehaviour {

    private IGameMasterModel gmm;

    private bool isExitBorder;

    public void Awake()
    {
        gmm = GetScripts.GetGameMasterView().Model;
    }

    /**
     *Since The birds are so small - just do the simple easier method of a trigger collider.
     */
    public void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "BorderZone")
        {
            if (!isExitBorder)
            {
                isExitBorder = true;
            }
            else
            {
                Destroy(this.gameObject, 5.0f);
            }
        }
    }

	// Update is called once per frame
    void Update () {

        // fliegen währen Glider - sonst Std bzw Ani
        if (gmm.GameState != GameMasterModel.GameStates.GLIDER) return;

        transform.Translate(Vector3.forward * 40.0f * Time.deltaTime);
    }
}
