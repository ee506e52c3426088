using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UITextTypeWriter : MonoBehaviour {

	Text txt;
	string story;
    public AudioSource typeWriterSound;

	/// <summary>
	/// Each enable takes the current text as the story, clears it and retypes it with sound.
	/// </summary>
	void OnEnable()
	{
		txt = GetComponent<Text>();
		story = txt.text;
		txt.text = "";
        typeWriterSound.Play();
		StartCoroutine("PlayText");
	}
	/// <summary>
	/// A disable before the typing ends puts the whole story back, so the next enable retypes it all.
	/// </summary>
	void OnDisable()
	{
		txt.text = story;
		typeWriterSound.Stop();
	}
	IEnumerator PlayText()
	{
		foreach (char c in story) {
			txt.text += c;
			// One character every 0.06 s, so 50 characters take about 3 s.
			yield return new WaitForSeconds(0.06f);
		}
        typeWriterSound.Stop();
	}
}
