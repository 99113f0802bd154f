using UnityEngine;

public class Map : MonoBehaviour
{
	public bool showAllEnemies;

	// Level area covered by the map grid: columns A.. along x, rows 1.. along z
	public Vector3 mapCorner = new Vector3(-100f, 0f, -100f);
	public float mapSize = 200f;
	public int gridCount = 8;

	public void SetMapActive()
	{
		enabled = true;
	}

	public void SetShowAllEnemies()
	{
		showAllEnemies = true;
	}

	public string PositionToGridString(Vector3 position)
	{
		float cellSize = mapSize / gridCount;
		int column = Mathf.Clamp(Mathf.FloorToInt((position.x - mapCorner.x) / cellSize), 0, gridCount - 1);
		int row = Mathf.Clamp(Mathf.FloorToInt((position.z - mapCorner.z) / cellSize), 0, gridCount - 1);

		return (char)('A' + column) + (row + 1).ToString();
	}
}
