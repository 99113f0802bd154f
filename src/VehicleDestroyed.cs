/*
 * Runs once when a destroyed vehicle appears: it plays an explosion sound, spawns explosion and
 * smoke effects above the pivot, shakes the main camera and updates the pathfinding graphs over
 * its collider bounds. A coroutine turns each effect's emitter off after its set time, and
 * autodestruct lets the particle animator remove the effect once its particles are gone.
 */
using UnityEngine;
using System.Collections;

public class VehicleDestroyed : MonoBehaviour {

	private Transform myTransform;
	
	public AudioClip explosionClip;
	
    public Transform explosionPrefab;
    public float explosionTime = 2f;
    public float explosionPositionYFromPivot = 8f;

    public Transform smokePrefab;
    public float smokeTime = 4f;
    public float smokePositionYFromPivot = 8f;

	
	void Awake ()
	{
		myTransform = transform;
	}
	
	void Start ()
	{
        // Played at the camera's position, so its volume does not depend on how far away the
        // vehicle is.
        AudioSource.PlayClipAtPoint(explosionClip, Camera.main.transform.position);

        if (explosionPrefab != null)
        {
            // With the default offset the explosion spawns 8 units above the pivot.
            Transform tempExplosion = (Transform)Instantiate(explosionPrefab, myTransform.position + new Vector3(0, explosionPositionYFromPivot, 0), myTransform.rotation);
            tempExplosion.GetComponent<ParticleEmitter>().emit = true;
            tempExplosion.GetComponent<ParticleAnimator>().autodestruct = true;
            StartCoroutine(WaitToDestroy(explosionTime, tempExplosion));
        }
        Camera.main.transform.GetComponent<CameraFollowTarget>().Shake();
        // Smoke is skipped when the low-generation device check in GameSettings returns true.
        if (!GameSettings.IsLowiPhoneGeneration() && smokePrefab != null)
        {
            Transform tempSmoke = (Transform)Instantiate(smokePrefab, myTransform.position + new Vector3(0, smokePositionYFromPivot, 0), myTransform.rotation);
            tempSmoke.GetComponent<ParticleEmitter>().emit = true;
            tempSmoke.GetComponent<ParticleAnimator>().autodestruct = true;
            StartCoroutine(WaitToDestroy(smokeTime, tempSmoke));
        }
       
		if (myTransform.collider != null)
		{
			Bounds tmpBounds =  myTransform.collider.bounds;
			// Recalculates the pathfinding graph only inside the wreck's collider bounds.
			AstarPath.active.UpdateGraphs(tmpBounds);
		}
	}
	
    private IEnumerator WaitToDestroy(float seconds, Transform someTransform)
    {
        yield return new WaitForSeconds(seconds);
        // The effect may already be gone by then, so the null check prevents accessing a destroyed
        // object.
        if (someTransform != null)
        {
            someTransform.GetComponent<ParticleEmitter>().emit = false;
        }
    }
}
