using UnityEngine;

public class TextUpdater : MonoBehaviour
{
	private string text;
	private bool isTextSet = true;

	public void SetText(string newText)
	{
		text = newText;
		isTextSet = false;
	}

	void Update()
	{
		if (!isTextSet)
		{
			SpriteText spriteText = GetComponent<SpriteText>();
			spriteText.Text = text;
			isTextSet = spriteText.Text == text;
		}
	}
}
