/*
 * Opens objectToActivate when this element is clicked, and closes it on the next left mouse press
 * anywhere or when a drag begins on this element. A click sets activatedThisFrame, which keeps the
 * next Update from treating a press in that frame as a click elsewhere.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ElseClickDeactivator : MonoBehaviour, IPointerClickHandler, IBeginDragHandler {
    public GameObject objectToActivate;

    [System.NonSerialized]
    public bool isActive;

    private bool activatedThisFrame = false;
    private bool deactivatedThisFrame = false;

    public void OnPointerClick(PointerEventData data)
    {
        isActive = true;
        activatedThisFrame = true;
        objectToActivate.SetActive(true);
    }

    public void OnBeginDrag(PointerEventData data)
    {
        Deactivate();
    }

    private void Deactivate()
    {
        if (isActive)
        {
            isActive = false;
            deactivatedThisFrame = true;
            objectToActivate.SetActive(false);
        }
    }

    public void Update()
    {
        if (isActive)
        {
            if (Input.GetMouseButtonDown(0) && !activatedThisFrame)
            {
                if (deactivatedThisFrame)
                {
                    deactivatedThisFrame = false;
                }
                Deactivate();
            }
        }
        else
        {
            if (Input.GetMouseButtonDown(0) && !activatedThisFrame)
            {
                if (deactivatedThisFrame)
                {
                    deactivatedThisFrame = false;
                }
            }
        }

        // Clearing the flag last lets it cover exactly one Update after the click.
        if (activatedThisFrame)
        {
            activatedThisFrame = false;
        }
    }
}
