/*
 * Hides the learning screen by deactivating this object and all of its children.
 */
using UnityEngine;

public class Learning : MonoBehaviour
{
	public void HideLearningScreen()
	{
		gameObject.SetActiveRecursively(false);
	}
}
