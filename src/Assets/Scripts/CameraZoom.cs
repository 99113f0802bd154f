/*
 * Eases the follow camera's offset, at zoomSpeed units per second, toward either the far offset
 * read at Start or that offset times nearFactor.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
	public float nearFactor = 0.5f;
	public float zoomSpeed = 10f;

	private CameraFollowTarget followTarget;
	private Vector3 farOffset;
	private bool isNear;

	void Start()
	{
		// Needs a CameraFollowTarget on the same object; its offset at Start becomes the far
		// offset.
		followTarget = GetComponent<CameraFollowTarget>();
		farOffset = followTarget.offset;
	}

	void Update()
	{
		followTarget.offset = Vector3.MoveTowards(followTarget.offset, isNear ? farOffset * nearFactor : farOffset, zoomSpeed * Time.deltaTime);
	}

	public void SetCameraNear(bool near)
	{
		isNear = near;
	}
}
