using UnityEngine;

public class CommandPointsText : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		guiText.text = "" + LevelStatics.GetCommandPoints();
	}
}
