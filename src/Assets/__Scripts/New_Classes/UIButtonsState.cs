/*
 * Only holds two textures for a button's on and off states.
 */
using UnityEngine;

public class UIButtonsState : MonoBehaviour
{
	public Texture2D onTexture;
	public Texture2D offTexture;
}
