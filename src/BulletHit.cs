/*
 * Moves a bullet forward each frame by speed times frame time, casting a ray over that step first.
 * On a hit outside the shooter's hierarchy, it damages the nearest ancestor with Health through
 * CountAreaDamage.HitTarget and destroys itself.
 */
using UnityEngine;

public class BulletHit : MonoBehaviour
{
	public Transform shooter;
	public bool isMoving;
	public float speed;
	public float hitForce = GameSettings.enemyBulletHitForce;

	private Transform myTransform;

	void Awake()
	{
		myTransform = transform;
	}

	void Update()
	{
		if (!isMoving)
		{
			return;
		}
		float step = speed * Time.deltaTime;
		Collider ownCollider = collider;
		if (ownCollider != null)
		{
			// The bullet's own collider is disabled during the raycast so the ray does not hit the
			// bullet itself.
			ownCollider.enabled = false;
		}
		RaycastHit hit;
		bool isHit = Physics.Raycast(new Ray(myTransform.position, myTransform.forward), out hit, step);
		if (ownCollider != null)
		{
			ownCollider.enabled = true;
		}
		// A hit on the shooter's own hierarchy is ignored and the bullet moves on.
		if (isHit && (shooter == null || hit.transform.root != shooter.root))
		{
			Transform target = hit.transform;
			// Walks up the parents to the first one with Health. A hit on scenery without Health
			// still destroys the bullet.
			while (target != null && target.GetComponent<Health>() == null)
			{
				target = target.parent;
			}
			if (target != null)
			{
				CountAreaDamage.HitTarget(target, shooter, hitForce, hit.point, 0f, 0f, false, CountAreaDamage.DamageType.Bullet);
			}
			isMoving = false;
			Destroy(gameObject);
			return;
		}
		myTransform.position += myTransform.forward * step;
	}
}
