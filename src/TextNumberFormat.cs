/*
 * Adds comma thousands separators to numeric text, both each frame for a Text on the same object
 * and through a static helper.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextNumberFormat : MonoBehaviour {

	private Text textNumber;
	private static char separator = ',';
	private static string allNumbers = "0123456789";

	void Awake () {
		textNumber = GetComponent<Text>();
	}

	void Update () {
		// Skips text that already has a separator before its last three characters.
		if (textNumber.text.Length > 3 && textNumber.text[textNumber.text.Length - 4] != separator) {
			textNumber.text = NumberStringDotInThousands(textNumber.text);
		}
	}

	/// <summary>
	/// Inserts commas before the last three and last six characters when a digit precedes them, so
	/// "1234567" becomes "1,234,567"; at most two commas are added.
	/// </summary>
	public static string NumberStringDotInThousands (string number) {
		if (number.Length > 3) {
			if (allNumbers.Contains(number[number.Length - 4].ToString())) {
				number = number.Insert(number.Length - 3, separator.ToString());
				if (number.Length > 7) {
					if (allNumbers.Contains(number[number.Length - 8].ToString())) {
						number = number.Insert(number.Length - 7, separator.ToString());
					}
				}
			}
		}
		return number;
	}
}
