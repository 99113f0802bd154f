/*
 * Keeps the camera at a fixed offset from a focus point that trails the target. The focus moves
 * only when the target leaves a dead zone of centerDistance around it. A fading random shake is
 * added on top. When the target is missing or dead, FindTarget picks the first living Soldier,
 * else the first paratrooper. Shake() restarts the shake timer. CameraZoom changes offset from
 * outside while this keeps following.
 */
using UnityEngine;

public class CameraFollowTarget : MonoBehaviour
{
	public Transform target;
	// The camera moves only when the target is farther than this from the point it looks at
	public float centerDistance = 2f;
	public float followSpeed = 15f;
	public Vector3 offset = new Vector3(0f, 20f, 0f);

	private Transform myTransform;
	private Vector3 focus;
	private float shakeCounter;

	void Start()
	{
		myTransform = transform;
		// The focus starts where the camera already looks, so the first frame does not jump.
		focus = myTransform.position - offset;
	}

	void Update()
	{
		if (target == null || IsDead(target))
		{
			FindTarget();
		}

		if (target != null)
		{
			Vector3 toTarget = target.position - focus;
			float distance = toTarget.magnitude;

			if (distance > centerDistance)
			{
				// The goal is the point centerDistance short of the target along the line to it.
				// With the target 5 away and centerDistance 2, the goal lies 3 along that line.
				// Distance is above centerDistance here, so the division never meets zero.
				focus = Vector3.MoveTowards(focus, target.position - toTarget / distance * centerDistance, followSpeed * Time.deltaTime);
			}
		}

		Vector3 shake = Vector3.zero;

		if (shakeCounter > 0)
		{
			// The shake amplitude shrinks linearly with the time left: at half of cameraShakeTime,
			// each axis reaches at most half its GameSettings value.
			shake = new Vector3(Random.Range(-1f, 1f) * GameSettings.cameraShakeX,
				Random.Range(-1f, 1f) * GameSettings.cameraShakeY,
				Random.Range(-1f, 1f) * GameSettings.cameraShakeZ) * (shakeCounter / GameSettings.cameraShakeTime);
			shakeCounter -= Time.deltaTime;
		}

		myTransform.position = focus + offset + shake;
	}

	private bool IsDead(Transform someTransform)
	{
		CharacterBase character = someTransform.GetComponent<CharacterBase>();

		return character != null && character.isDead;
	}

	// First living soldier, else a paratrooper still in the air
	private void FindTarget()
	{
		GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
		for (int i = 0; i < soldiers.Length; i++)
		{
			if (!IsDead(soldiers[i].transform))
			{
				target = soldiers[i].transform;
				return;
			}
		}

		GameObject[] paratroopers = GameObject.FindGameObjectsWithTag("SoldierParatrooper");
		if (paratroopers.Length > 0)
		{
			target = paratroopers[0].transform;
		}
	}

	public void SetTarget(Transform newTarget)
	{
		target = newTarget;
	}

	public void Shake()
	{
		shakeCounter = GameSettings.cameraShakeTime;
	}
}
