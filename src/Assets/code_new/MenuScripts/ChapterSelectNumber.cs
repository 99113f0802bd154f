/*
 * Tints this object's SpriteText, if it has one, cream for a normal chapter number or grey for a
 * faded one.
 */
using UnityEngine;

public class ChapterSelectNumber : MonoBehaviour {

	public void UseNormalNumber()
	{
		if(GetComponent<SpriteText>() != null)
		{
			GetComponent<SpriteText>().SetColor(new Color(1f, 1f, 0.8666667f));
		}
	}
	
	public void UseFadedNumber()
	{
		if(GetComponent<SpriteText>() != null)
		{
			GetComponent<SpriteText>().SetColor(new Color(0.42352942f, 0.42352942f, 0.42352942f));
		}
	}
}
