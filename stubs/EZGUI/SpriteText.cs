// Stand-in for the EZ GUI kit: sprite text labels.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = new Color(1f, 1f, 1f, 1f);
	public Camera renderCamera;

	public string Text
	{
		get { return text; }
		// This stub only stores the string, while EZ GUI's SpriteText also redraws its text mesh.
		set { text = value; }
	}

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void SetCamera(Camera c)
	{
		renderCamera = c;
	}

	public void UpdateCamera()
	{
		if (renderCamera == null)
		{
			renderCamera = Camera.main;
		}
	}
}
