using UnityEngine;

public class ZombiePoints : MonoBehaviour
{
	public enum ZombiePointsType
	{
		Chicken,
		Normal,
		Vomit,
		Explosive,
		Giant
	}

	public ZombiePointsType zombiePointsType;

	// A killed zombie scores by its kind.
	public void ScoreKill()
	{
		ZombieScore.AddScore(GameSettings.GetZombiePointsValue(zombiePointsType));
	}
}
