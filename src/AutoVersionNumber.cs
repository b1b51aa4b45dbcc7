/*
 * Shows the app version in the attached Text as "V" followed by Application.version, set once on
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoVersionNumber : MonoBehaviour
{
	private Text _text;

	private void Awake()
	{
		_text = GetComponent<Text>();
		_text.text = "V" + Application.version;
	}
}
