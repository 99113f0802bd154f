using UnityEngine;

public class FadeIn : MonoBehaviour {

	public Transform plane;

	public float speed = 1.0f; //smaller for faster fade
	
	float alpha = 1.0f;
	// Use this for initialization
	void Start () {
		alpha = 1.0f;
	}
	static public float expIn (float time, float start, float delta, float duration) {
		return delta * Mathf.Pow(2, 10 * (time/duration - 1)) + start;
	}

	// Update is called once per frame
	void Update () {
		plane.transform.renderer.material.color = new Color(1f,1f,1f,alpha);	
		  
		// Alpha drops by 1/speed per second, so a full fade lasts speed seconds; speed 2 takes
		// two.
		alpha -= (Time.deltaTime * (1.0f / speed));
		if (alpha<0f){
			alpha = 0f;
			Destroy (transform.gameObject);
		}
	}
}
