/*
 * Formats amounts for the UI.
 */
public static class UIUnitConverter {

	/// <summary>
	/// A water amount in litres, for example 10 gives "10 l".
	/// </summary>
	public static string Liter(float amount) {
		return amount.ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + " l";
	}
}
