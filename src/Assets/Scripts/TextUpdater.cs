/*
 * Holds a text given to SetText and writes it once to this object's SpriteText on the next Update;
 * a null text means nothing is pending.
 */
using UnityEngine;

public class TextUpdater : MonoBehaviour
{
	private string text;

	public void SetText(string newText)
	{
		text = newText;
	}

	void Update()
	{
		if (text != null)
		{
			GetComponent<SpriteText>().Text = text;
			text = null;
		}
	}
}
