/*
 * Destroys its game object destroyTime seconds after it starts, three seconds unless set
 * otherwise.
 */
using UnityEngine;

public class ExplosionDestroy : MonoBehaviour
{
	public float destroyTime = 3f;

	void Start()
	{
		Destroy(gameObject, destroyTime);
	}
}
