using UnityEngine;

public class LevelSettings : MonoBehaviour
{
	public enum LevelType
	{
		Normal,
		Snow
	}

	public int levelNumber = 1;
	public LevelType levelType = LevelType.Normal;
}
