using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types the objective text already in textComp again, one letter at a time.
/// </summary>
public class ObjectiveTextTyper : MonoBehaviour {
	public Text textComp;

	public void WriteText () {
		StopAllCoroutines ();
		StartCoroutine (TypeText (textComp.text));
	}

	IEnumerator TypeText (string objective) {
		textComp.text = string.Empty;
		foreach (char letter in objective) {
			textComp.text += letter;
			yield return new WaitForSeconds (0.05f);
		}
	}
}
