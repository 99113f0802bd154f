/*
 * Destroys its own game object when DestroyLevelEndAudio is called.
 */
using UnityEngine;

public class LevelEndAudioAgent : MonoBehaviour
{
	public void DestroyLevelEndAudio()
	{
		Destroy(gameObject);
	}
}
