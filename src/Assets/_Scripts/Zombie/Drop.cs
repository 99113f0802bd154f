/*
 * Destroys the drop either at once or after autoDestroyTime seconds.
 */
using UnityEngine;

public class Drop : MonoBehaviour
{
	public float autoDestroyTime = 10f;

	public void AutoDestroyDrop(bool isInstant)
	{
		Destroy(gameObject, isInstant ? 0f : autoDestroyTime);
	}
}
