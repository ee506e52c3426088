using UnityEngine;

public static class TPSA_Utils {
	/// <summary>
	/// Plays a clip once from a new sound object at position, parented when a parent is given. The
	/// object is removed when the clip ends.
	/// </summary>
	public static void PlaySoundAtPosition (AudioClip clip, Vector3 position, float volume, Transform parent, float range) {
		if (clip == null) {
			return;
		}
		GameObject soundObject = new GameObject ("Sound " + clip.name);
		soundObject.transform.position = position;
		if (parent != null) {
			SetParentToObject (soundObject, parent);
		}
		AudioSource source = soundObject.AddComponent<AudioSource> ();
		source.clip = clip;
		source.volume = volume;
		source.maxDistance = range;
		source.Play ();
		Object.Destroy (soundObject, clip.length);
	}

	public static void SetParentToObject (GameObject child, Transform parent) {
		child.transform.parent = parent;
	}
}
