/*
 * Pulses a menu button's scale in a repeating two-phase loop, fades an optional highlight sprite
 * in step with it, and reports the button's on-screen size to GameSettings as a cancel zone. Two
 * coroutines hand off to each other: WaitToAnimateOut tweens toward the enlarged target and
 * schedules WaitToAnimateIn, which tweens back to the original size and schedules the first again.
 * The isPlay flag gates both, and StopAnimation ends the loop and eases the button back. Buy
 * buttons start and stop the loop themselves each frame from their UIActionBtn state.
 */
using UnityEngine;
using System.Collections;

public class AnimateButton : MonoBehaviour
{
	private Transform myTransform;
	
	public GameObject button;
	private AnimateScale animateScale;
	private Vector3 originalScale;
	
	public bool isBuyButton;
	private float downScaleFactor = 0.7f;
	private Vector3 downScale;
	private UIActionBtn uiActionBtn;
	private bool isPlay;
	
	public Transform highlightTransform;
	public float animationOutDuration = 1.0f;
	public float animationInDuration = 0.80f;
    private float animationHighlightTimer = 0;
    private bool animationFlag = true;
	
	void Awake ()
    {
        myTransform = transform;
		
        if (button == null) { button = transform.gameObject; }
			
		// the highlight is only kept in the boot camp level
		if (Application.loadedLevelName != "boot_camp") {
			if (highlightTransform != null) {
				Destroy(highlightTransform.gameObject);
			}
		}
    }
	
	/// <summary>
	/// Converts the button's TopLeft and BottomRight corners to screen pixels and keeps only the
	/// size between them, as a Rect anchored at the screen origin.
	/// </summary>
	private Rect CalculateDeadZone()
	{
		var tl = GetComponent<UIActionBtn>().TopLeft;
		var tlScreen = GetComponent<UIActionBtn>().renderCamera.WorldToScreenPoint(transform.TransformPoint(tl));
		var tlPoint = new Vector2(tlScreen.x, tlScreen.y);
		
		var br = GetComponent<UIActionBtn>().BottomRight;
		var brScreen = GetComponent<UIActionBtn>().renderCamera.WorldToScreenPoint(transform.TransformPoint(br));
		var brPoint = new Vector2(brScreen.x, brScreen.y);
		
		return new Rect(0, 0, Mathf.Abs(brPoint.x - tlPoint.x), Mathf.Abs(brPoint.y - tlPoint.y));
	}
	
	private Rect CalculateHqDeadZone()
	{
		var rectangle = CalculateDeadZone();
		// Moves the zone to the right screen edge: a 100-pixel-wide button on a 1024-pixel screen
		// gives x = 924.
		rectangle.x = Screen.width - rectangle.width;
		return rectangle;
	}
	
	void Start ()
	{
		// Giving value of original size for the button.
        originalScale = transform.localScale;
        // Value of size for pressed buy button.
		if (isBuyButton) {
        	// A buy button rests at 0.7 of its size, so its pulse in WaitToAnimateOut targets 0.7
        	// × 1.2 = 0.84 of the original, which is smaller rather than larger.
        	downScale = originalScale * downScaleFactor;
		}
		// Getting UIActionBtn component in buy button.
		if (isBuyButton) {
			uiActionBtn = transform.GetComponent<UIActionBtn>();
		}
		
		// calculate the dead zone
		if(button != null) {
			if(button.name.Contains("MapButton")) {
				if(!MenuProperties.nextMissionIsZombie) {
					GameSettings.SetMapButtonCancelZone(CalculateDeadZone());
				}
			
			} else if(button.name.Contains("HqButton")) {
				if(!MenuProperties.nextMissionIsZombie) {
					GameSettings.SetHQButtonCancelZone(CalculateHqDeadZone());
				}
				
			} else if(button.name.Contains("ZombiePauseButton")) {
				if(MenuProperties.nextMissionIsZombie) {
					GameSettings.SetHQButtonCancelZone(CalculateHqDeadZone());
				}
			}
		}

	}


	void Update () 
	{
		// Choosing which animation to play according to isBuyButton bool.
		if (isBuyButton) {
			// Polled every frame; StartAnimation and StopAnimation ignore repeated calls through
			// isPlay, so the loop only changes on a state change.
			if (uiActionBtn.controlState == UIButton.CONTROL_STATE.NORMAL) {
				StartAnimation();
			} else if(uiActionBtn.controlState == UIButton.CONTROL_STATE.DISABLED) {
				StopAnimation();
			}


		}
		
		// Method for making highlight half-transparent and extra flickering
		if (highlightTransform != null && isPlay) {
			
			// A highlight on a grenade button is visible only while LevelStatics reports grenades.
			if(myTransform.name.Contains("Grenade")) {
				if(!LevelStatics.IsGrenades()) {
					highlightTransform.renderer.enabled = false;
				} else {
					highlightTransform.renderer.enabled = true;
				}
			}
			
	        if (animationFlag) {
	            Color ht = highlightTransform.renderer.material.color;
	            animationHighlightTimer += Time.deltaTime;
	            // Alpha rises linearly and reaches 1 at 0.4 of the phase length: 0.2 s into a 1.0
	            // s phase gives 0.2 / 0.4 = 0.5. Once the timer passes the phase length, alpha is
	            // no longer changed.
	            if (animationHighlightTimer < animationOutDuration) {
	                ht.a = animationHighlightTimer / (animationOutDuration * 0.4f);
	            }
	            highlightTransform.renderer.material.SetColor("_Color", ht);
	        } else {
	            Color ht = highlightTransform.renderer.material.color;
	            animationHighlightTimer += Time.deltaTime;
	            if (animationHighlightTimer < animationInDuration) {
	                // Mirror of the fade-in: with the default 0.8 s phase, alpha falls from 1 to 0
	                // over the first 0.32 s.
	                ht.a = 1.0f - animationHighlightTimer / (animationInDuration * 0.4f);
	            }
	            highlightTransform.renderer.material.SetColor("_Color", ht);
	        }
		}
	}
	
	
	public void StartAnimation()
	{
		if (!isPlay) {
        	isPlay = true;
            animationFlag = true;
            animationHighlightTimer = 0;
			StartCoroutine(WaitToAnimateOut(0.0f));
		}
	}

	
	// Waits before growing the button, then starts the shrinking half.
	IEnumerator WaitToAnimateOut(float seconds) 
	{ 
		yield return new WaitForSeconds(seconds); 
		if (isPlay) 
		{
            animationFlag = true;
            animationHighlightTimer = 0;
			animateScale = AnimateScale.Do(button,
			                                  EZAnimation.ANIM_MODE.To,
			                               	  (isBuyButton ? downScale : originalScale) * 1.2f,
			                                  EZAnimation.elasticOut,
			                                  animationOutDuration,
			                                  0f
 			);
		}
		// Scheduled whether or not isPlay is set, so the chain keeps alternating until
		// StopAllCoroutines in StopAnimation ends it.
		StartCoroutine( WaitToAnimateIn(animationOutDuration) );
        }
  
	// Waits before restoring the button size, then starts the growing half.
	IEnumerator WaitToAnimateIn(float seconds) 
	{ 
		yield return new WaitForSeconds(seconds); 
		if (isPlay) 
		{    
            animationFlag = false;
            animationHighlightTimer = 0;
			animateScale = AnimateScale.Do(button,
			                               EZAnimation.ANIM_MODE.To,
			                               originalScale,
			                               EZAnimation.elasticOut,
			                               animationInDuration,
			                               0f
			                               );
		}
		StartCoroutine( WaitToAnimateOut(animationInDuration) );
 	}
	
	public void StopAnimation()
	{
		if (isPlay) {
			isPlay = false;
			// Ends whichever of the two chained coroutines is waiting, so no later phase restarts
			// a tween.
			StopAllCoroutines();
			if (highlightTransform !=null) {
				Color ht = highlightTransform.renderer.material.color;
				ht.a = 0;
				highlightTransform.renderer.material.SetColor("_Color",ht);
			}
			// The running tween is stopped before a one-second tween back to the original scale
			// begins.
			if (animateScale != null) {
				animateScale.Stop();
				AnimateScale.Do(button,
				                EZAnimation.ANIM_MODE.To,
				                originalScale,
				                EZAnimation.elasticOut,
				                1.0f,
				                0.0f
				                );
			}
		}
	}
	
	public bool IsAnimating()
	{
		return isPlay;
	}
}
