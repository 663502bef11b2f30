/*
 * Drives one shared tooltip panel that shows the current item's localized name and description. A
 * caller sets item first and then calls activateTooltip with its ShowTooltip. The panel remembers
 * that sender so only one sender is marked active at a time. deactivateTooltip hides the panel and
 * moves it off screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    [System.NonSerialized]
    public Item item;
    public bool showTooltipName;
    public GameObject tooltipTextName;
    public bool showTooltipDesc;
    public GameObject tooltipTextDesc;

    private ShowTooltip oldTooltip;
    private Text nameText;
    private Text descText;
    private RectTransform rectTransform;
    private Image myImage;

    void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
        nameText = tooltipTextName.GetComponent<Text>();
        descText = tooltipTextDesc.GetComponent<Text>();
        myImage = GetComponent<Image>();
        deactivateTooltip();
    }

    public void activateTooltip(ShowTooltip sender)
    {
        tooltipTextName.SetActive(showTooltipName);
        tooltipTextDesc.SetActive(showTooltipDesc);
        
        // Keys are built from the item ID, so item 12 reads "I_12_NAME" and "I_12_DESC". A missing
        // key shows "---".
        nameText.text = LocalizationManager.GetText("I_" + item.itemID.ToString() + "_NAME");

        myImage.enabled = true;
        descText.text = LocalizationManager.GetText("I_" + item.itemID.ToString() + "_DESC");

        // The previous sender's isActive is cleared so that it no longer treats itself as showing
        // the tooltip.
        if (oldTooltip != null)
            oldTooltip.isActive = false;
        oldTooltip = sender;
    }

    public void deactivateTooltip()
    {
        // Hiding also moves the panel 2000 units to the left, off screen.
        rectTransform.localPosition = Vector3.left * 2000;

        myImage.enabled = false;
        tooltipTextName.SetActive(false);
        tooltipTextDesc.SetActive(false);

        oldTooltip = null;
    }
}
