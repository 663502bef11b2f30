/*
 * Auto-scrolls a horizontal credits list from its start to its end, stopping at the end or as soon
 * as the player begins dragging. Enabling the panel rewinds the list and restarts the scroll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class CreditsPanel : MonoBehaviour, IBeginDragHandler
{
    public float scrollAmount;
    public ScrollRect scrollRect;
    bool canMove = true;
    private void FixedUpdate()
    {
        if (canMove)
        {
            // The list moves by scrollAmount per physics step, so speed follows the fixed
            // timestep; 0.002 per step at 50 steps a second reaches the end in 10 seconds.
            scrollRect.horizontalNormalizedPosition += scrollAmount;
            if (scrollRect.horizontalNormalizedPosition >= 1.0f)
            {
                canMove = false;
            }
        }
    }
    public void OnEnable()
    {
        scrollRect.horizontalNormalizedPosition = 0;
        canMove = true;
    }

    public void OnBeginDrag(PointerEventData data)
    {
        // A drag hands control to the player for the rest of this showing; only OnEnable restarts
        // the scroll.
        if (canMove)
        {
            canMove = false;
        }
    }
}
