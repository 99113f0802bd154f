/*
 * Shows one of its textures on the popup, chosen by index, and destroys the whole popup object
 * when asked.
 */
using UnityEngine;

public class PopupNotificationTextureChanger : MonoBehaviour
{
	public Texture2D[] textures;

	public void setTexture(int index)
	{
		renderer.material.mainTexture = textures[index];
	}

	public void DeleteImage()
	{
		Destroy(gameObject);
	}
}
