using UnityEngine;

// The SpriteText holds the text key until Start puts the text of the current language in its place.
public class SpriteTextLocalization : MonoBehaviour
{
	void Start()
	{
		SpriteText spriteText = GetComponent<SpriteText>();
		spriteText.Text = TextManager.GetText(spriteText.Text);
	}
}
