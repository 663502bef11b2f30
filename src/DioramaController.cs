/*
 * Exposes an inspector list of engine objects; its Start and Update bodies are empty.
 */
using UnityEngine;

public class DioramaController : MonoBehaviour
{
    public GameObject[] engineObjects;
    // Use this for initialization

    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
