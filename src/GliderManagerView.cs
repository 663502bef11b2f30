/*
 * Shows the glider parts that match the first item in each glider inventory. The numeric suffix of
 * the item's name picks which object in the engine, wing or vessel array stays active, and the
 * rest are hidden. It refreshes in Awake, on every enable and whenever the body, net or wing
 * inventory changes; in tutorial mode the first object of each array is shown instead.
 */
using UnityEngine;

public class GliderManagerView : MonoBehaviour 
{
    public GameObject[] engineObjects;
    public GameObject[] wingObjects;
    public GameObject[] vesselObjects;



    private IGameMasterModel gmm;
    private InventoryManager im;

    
    public void Awake()
    {
        // Fetched in Awake, which runs before OnEnable, so im is set before the handlers are
        // attached.
        gmm = GetScripts.GetGameMasterModel();
        im = gmm.StatsManager.InventoryManager;

        SetMesh();
    }

    public void OnEnable()
    {
        im.GliderBodyInventory.InventoryChanged += SetMesh;
        im.GliderNetInventory.InventoryChanged += SetMesh;
        im.GliderWingInventory.InventoryChanged += SetMesh;

        SetMesh();
    }

    public void OnDisable()
    {
        // Matching removals keep a disabled view from being refreshed by inventory events.
        im.GliderBodyInventory.InventoryChanged -= SetMesh;
        im.GliderNetInventory.InventoryChanged -= SetMesh;
        im.GliderWingInventory.InventoryChanged -= SetMesh;

    }

    public void SetMesh()
    {
        if (gmm.IsTutorial) {
            SetTutorialMeshes();
            return;
        }
        if (im.GliderBodyInventory.ItemsInInventory.Count > 0)
        {
            GetRightMesh(im.GliderBodyInventory.ItemsInInventory[0].itemName, engineObjects);
        }

        if (im.GliderWingInventory.ItemsInInventory.Count > 0) 
        {
            GetRightMesh(im.GliderWingInventory.ItemsInInventory[0].itemName, wingObjects);
        }

        if (vesselObjects.Length > 0 && im.GliderNetInventory.ItemsInInventory.Count > 0) 
        {
            GetRightMesh(im.GliderNetInventory.ItemsInInventory[0].itemName, vesselObjects);
        }
    }

    private void GetRightMesh(string itemName, GameObject[] objectArray) 
    {
        
        // Only the text after the last underscore is read, as a 1-based number: Wing_3 gives index
        // 2. A non-numeric suffix makes int.Parse throw.
        string[] toCheck = itemName.Split('_');
        SetObjectActive((int.Parse(toCheck[toCheck.Length - 1]) - 1), objectArray);
    }

    private void SetObjectActive(int objectIndex, GameObject[] objectArray) 
    {
        foreach (GameObject obj in objectArray)
        {
            obj.SetActive(false);
        }
        objectArray[objectIndex].SetActive(true);
    }

    private void SetTutorialMeshes(){
        SetObjectActive(0, engineObjects);
        SetObjectActive(0, wingObjects);
        if (vesselObjects.Length > 0) {
            SetObjectActive(0, vesselObjects);
        }
    }
}
