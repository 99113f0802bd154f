/*
 * Only holds textures for an inactive state and for two grenade and two bazooka states.
 */
using UnityEngine;

public class UIButtonsStateSpecial : MonoBehaviour
{
	public Texture2D inactiveTexture;
	public Texture2D grenade1Texture;
	public Texture2D grenade2Texture;
	public Texture2D bazooka1Texture;
	public Texture2D bazooka2Texture;
}
