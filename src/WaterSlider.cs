/*
 * Water bar, the twin of HealthSlider: follows a WaterManagerModel while set up. The bar grows
 * with the maximum water (2 pixels per unit plus 118) and fills with current/maximum water.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Awake caches the components, so SetupListener must run after it. SetupListener subscribes
/// CalculateWater to the manager's OnWaterChanged and draws the bar once at once. TeardownListener
/// unsubscribes from the last manager set. CalculateWater reads the manager on every call, so it
/// needs a manager set first.
/// </summary>
public class WaterSlider : MonoBehaviour {

	Slider slider;
	RectTransform rectTransform;
	WaterManagerModel _waterManager;
	public Text percentText;

	//-------------------------------------------------------------------------------------------------------
	public void Awake () {
		slider = GetComponent<Slider> ();
		rectTransform = GetComponent<RectTransform> ();
	}
	//-------------------------------------------------------------------------------------------------------
	public void SetupListener(WaterManagerModel manager){
		_waterManager = manager;
		_waterManager.OnWaterChanged += CalculateWater;
		CalculateWater ();
	}
	//-------------------------------------------------------------------------------------------------------
	public void TeardownListener() {
		if (_waterManager != null) {
			_waterManager.OnWaterChanged -= CalculateWater;
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void CalculateWater(){
		// With a MaxWater of 50 the bar is 50 * 2 + 118 = 218 pixels wide, and its height is kept.
		float waterBarSize = (_waterManager.MaxWater*2f)+118f;

		rectTransform.sizeDelta = new Vector2 (waterBarSize, rectTransform.sizeDelta.y);
		slider.value = _waterManager.CurrentWater/_waterManager.MaxWater;

		if (percentText != null) {
			// Shows the rounded amount, not a percentage, so 24.6 water shows as 25.
			percentText.text = Mathf.RoundToInt(_waterManager.CurrentWater).ToString();
		}
	}
}
