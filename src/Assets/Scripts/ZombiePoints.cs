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
}
