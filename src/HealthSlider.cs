/*
 * Binds a UI slider to a HealthManagerModel and redraws on each health change. The bar's width
 * grows with maximum health, and the fill is the current health divided by the maximum.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthSlider : MonoBehaviour {

	Slider slider;
	RectTransform rectTransform;
	HealthManagerModel _healthManager;
	public Text percentText;

	//-------------------------------------------------------------------------------------------------------
	public void Awake () {
		slider = GetComponent<Slider> ();
		rectTransform = GetComponent<RectTransform> ();
	}
	//-------------------------------------------------------------------------------------------------------
	public void SetupListener(HealthManagerModel manager){
		// Setup expects a non-null manager. Calling it again without TeardownListener keeps the
		// old subscription.
		_healthManager = manager;
		_healthManager.OnHealthChanged += CalculateHealth;
		CalculateHealth ();
	}
	//-------------------------------------------------------------------------------------------------------
	public void TeardownListener() {
		// The manager reference stays set after unsubscribing.
		if (_healthManager != null) {
			_healthManager.OnHealthChanged -= CalculateHealth;
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void CalculateHealth(){
		// Example: max 4 and current 3 give a width of 4 × 15 + 118 = 178, a slider value of 0.75
		// and the text "3".
		float healthBarSize = (_healthManager.MaxHealth*15f)+118f;

		rectTransform.sizeDelta = new Vector2 (healthBarSize, rectTransform.sizeDelta.y);
		// A MaxHealth of 0 makes this division produce an infinite or undefined value.
		slider.value = (1f/_healthManager.MaxHealth)*_healthManager.CurrentHealth;

		if (percentText != null) {
			percentText.text = Mathf.RoundToInt(_healthManager.CurrentHealth).ToString();
		}
	}
}
