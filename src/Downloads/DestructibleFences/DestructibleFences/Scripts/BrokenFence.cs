/*
 * When the broken fence appears, it plays its clip at the main camera and spawns the effect
 * effectPositionYFromPivot units above its pivot with emission on. After effectTime seconds,
 * emission is turned off so the effect's autodestruct can remove it.
 */
using UnityEngine;
using System.Collections;

public class BrokenFence : MonoBehaviour 
{
	Transform myTransform;
	public AudioClip audioClip;
	public Transform effect;
	public float effectTime = 2.0f;
	public float effectPositionYFromPivot = 3.0f;
	
	void Start () 
	{
		myTransform = transform;
		AudioSource.PlayClipAtPoint(audioClip, Camera.main.transform.position);	
		Transform effectClone = (Transform) Instantiate(effect, myTransform.position+new Vector3(0, effectPositionYFromPivot, 0), myTransform.rotation);
		effectClone.GetComponent<ParticleEmitter>().emit = true;
		effectClone.GetComponent<ParticleAnimator>().autodestruct = true;
		StartCoroutine(WaitToDestroy(effectTime, effectClone));
	}
	
	IEnumerator WaitToDestroy(float seconds, Transform someTransform){
		yield return new WaitForSeconds(seconds);
		// The effect may already be destroyed by then, so the clone is null-checked first.
		if(someTransform != null)
		{	
			someTransform.GetComponent<ParticleEmitter>().emit = false;
		}	
	}
}
