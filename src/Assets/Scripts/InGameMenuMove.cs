/*
 * Slides the parent menu object up from below the screen with a fading-in background plane, and
 * back down again, driven by ShowHQ and HideHQ. Update skips one frame and then waits until every
 * enabled EZScreenPlacement under the parent has started, so the layout position it records as the
 * end point is final; only then does it park the menu at the start point and enable its renderers.
 * The show and hide flags, their shared start time and a scaled real-time counter drive a lerp
 * each frame. Finishing a hide unpauses the game, restores the other buttons and, if
 * ShowMapOnUpdate asked for it, opens the map.
 */
using UnityEngine;
using System.Collections;

public class InGameMenuMove : MonoBehaviour
{
    /// <summary>
    /// Counts frames skipped before Update does any work; exactly one frame is skipped.
    /// </summary>
    private int runStack = 0;
    private Transform myTransform;

    private bool isActive = false;
    private bool isStarted = false;
    public Transform background;

    /// <summary>
    /// Durations are in units of real seconds times the matching update speed, so 10 at speed 30
    /// lasts 10/30, about 0.33 s.
    /// </summary>
    private float showAnimationTime = 10.0f;
    public float showAnimationUpdateSpeed = 30.0f;
    private float hideAnimationTime = 10.0f;
    public float hideAnimationUpdateSpeed = 30.0f;
    private float animationUpdateSpeed = 8.0f;

    public float maxAlpha = 0.75f;

    private float animationStartPositionX = 0.0f;
    private float animationEndPositionX = 0.0f;

    private float animationStartPositionY = 0.0f;
    private float animationEndPositionY = 0.0f;

    private bool isShowAnimating = false;
    /// <summary>
    /// Shared by show and hide; each ShowHQ or HideHQ call overwrites it, scaled by its own speed.
    /// </summary>
    private float showOrHideAnimationStartTime = 0.0f;

    private bool isHideAnimating = false;

    private float animationCounter = 0.0f;

    private Color color;

    private EZScreenPlacement[] screenPlacementScriptsInChilds;

    private GameObject features;

    private bool showMap = false;
	
	void Awake ()
    {
        myTransform = this.transform;
	}

    void Start()
    {
        // Replaces the prefab reference with an instance parked far away at (999, 999, 999) until
        // ShowHQ moves it in front of the camera.
        background = Instantiate(background, new Vector3(999.0f, 999.0f, 999.0f), Camera.mainCamera.transform.rotation) as Transform;
        // Collected from the parent's subtree so Update can wait for all of them before reading
        // the parent's position.
        screenPlacementScriptsInChilds = myTransform.parent.GetComponentsInChildren<EZScreenPlacement>();
        features = GameObject.FindGameObjectWithTag("Features");
    }

    void Update()
    {
        if (runStack < 1)
        {
            runStack++;
            return;
        }

        if (!isStarted)
        {
            for (int i = 0; i < screenPlacementScriptsInChilds.Length; i++)
            {
                if (screenPlacementScriptsInChilds[i].enabled && !screenPlacementScriptsInChilds[i].IsStarted())
                {
                    return;
                }
            }

            isStarted = true;

            animationStartPositionX = myTransform.parent.localPosition.x;
            animationEndPositionX = myTransform.parent.localPosition.x;

            // The start point is 1.3 screen heights below, e.g. -998.4 for a 768-pixel-high
            // screen; x does not move.
            animationStartPositionY = -Screen.height * 1.3f;
            animationEndPositionY = myTransform.parent.localPosition.y;

            Vector3 position = myTransform.parent.localPosition;
            position.y = animationStartPositionY;
            myTransform.parent.localPosition = position;

            SetRendererEnabledRecursively(myTransform.parent);
        }

        if (isShowAnimating)
        {
            // realtimeSinceStartup ignores Time.timeScale, so the slide runs while the game is
            // paused.
            animationCounter = Time.realtimeSinceStartup * showAnimationUpdateSpeed;

            // Past the duration, snap to the end position and full maxAlpha and mark the menu
            // active.
            if (animationCounter - showOrHideAnimationStartTime > showAnimationTime)
            {
                Vector3 position = myTransform.parent.localPosition;
                position.x = animationEndPositionX;
                position.y = animationEndPositionY;
                myTransform.parent.localPosition = position;
                color = background.renderer.material.color;
                color.a = maxAlpha;
                background.renderer.material.color = color;
                isShowAnimating = false;
                isActive = true;
            }
            else
            {
                // Progress from 0 to 1; e.g. 5 units into 10 gives 0.5, placing the menu halfway
                // and setting the background alpha to 0.5, clamped to maxAlpha.
                float lerpTime = (animationCounter - showOrHideAnimationStartTime)/showAnimationTime;
                Vector3 position = myTransform.parent.localPosition;
                position.x = Mathf.Lerp(animationStartPositionX, animationEndPositionX, lerpTime);
                position.y = Mathf.Lerp(animationStartPositionY, animationEndPositionY, lerpTime);
                myTransform.parent.localPosition = position;
                color = background.renderer.material.color;
                if (color.a < maxAlpha)
                {
                    color.a = lerpTime;
                    if (color.a > maxAlpha) { color.a = maxAlpha; }
                    background.renderer.material.color = color;
                }
            }
        }
        else if (isHideAnimating)
        {
            animationCounter = Time.realtimeSinceStartup * hideAnimationUpdateSpeed;

            if (animationCounter - showOrHideAnimationStartTime > hideAnimationTime)
            {
                Vector3 position = myTransform.parent.localPosition;
                position.x = animationStartPositionX;
                position.y = animationStartPositionY;
                myTransform.parent.localPosition = position;
                color = background.renderer.material.color;
                color.a = 0.0f;
                background.renderer.material.color = color;
                isHideAnimating = false;

                // Gameplay is restored only after the slide-out completes.
                PauseGame.Unpause();
                features.GetComponent<PauseMenu>().HidePauseMenu();
                foreach (GameButtons gameButtons in FindObjectsOfType(typeof(GameButtons)))
                {
                    gameButtons.ActivateButtons();
                }
                GameObject.Find("ButtonActions").GetComponent<InGameButtons>().ShowHiddenedButtons();
                if (Application.loadedLevelName == "boot_camp")
                {
                    GameObject.FindGameObjectWithTag("LevelEnd").transform.GetComponent<BootCamp>().ShowTextAndBackground();
                }

                // Park the background offscreen again for the next show.
                background.position = new Vector3(999.0f, 999.0f, 999.0f);

                // A map request made while hiding is served only now, after the menu is gone.
                if (showMap)
                {
                    showMap = false;
                    GameObject.Find("ButtonActions").GetComponent<InGameButtons>().MapClicked();
                }
            }
            else
            {
                // Runs from 1 down to 0, moving the menu back toward its start point; e.g. 2.5
                // units into 10 gives 0.75.
                float lerpTime = (hideAnimationTime - (animationCounter - showOrHideAnimationStartTime))/hideAnimationTime;
                Vector3 position = myTransform.parent.localPosition;
                position.x = Mathf.Lerp(animationStartPositionX, animationEndPositionX, lerpTime);
                position.y = Mathf.Lerp(animationStartPositionY, animationEndPositionY, lerpTime);
                myTransform.parent.localPosition = position;
                // The background stays at maxAlpha until progress drops to that value, then its
                // alpha follows progress down to 0.
                if (lerpTime <= maxAlpha)
                {
                    color = background.renderer.material.color;
                    if (color.a > 0.0f)
                    {
                        color.a = lerpTime;
                        if (color.a < 0.0f) { color.a = 0.0f; }
                        background.renderer.material.color = color;
                    }
                }

            }
        }
        else if (isActive)
        {
            animationCounter = Time.realtimeSinceStartup * animationUpdateSpeed;
        }
    }

    /// <summary>
    /// Depth-first: enables this transform's renderer, if any, then every descendant's.
    /// </summary>
    private void SetRendererEnabledRecursively(Transform t)
    {
        if (t.renderer != null) { t.renderer.enabled = true; }
        int childs = t.GetChildCount();
        for (int i = 0; i < childs; i++)
        {
            SetRendererEnabledRecursively(t.GetChild(i));
        }
    }

    public void ShowHQ(float delay)
    {
        StartCoroutine(WaitToShow(delay));
    }

    /// <summary>
    /// WaitForSeconds counts scaled game time, unlike the slide itself, which uses real time.
    /// </summary>
    IEnumerator WaitToShow(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        isShowAnimating = true;
        showOrHideAnimationStartTime = Time.realtimeSinceStartup * showAnimationUpdateSpeed;

        // Places the background 3 units in front of the camera, turned toward it, then rotated 90
        // degrees about its x axis.
        background.position = Camera.mainCamera.transform.position + Camera.mainCamera.transform.forward*3.0f;
        background.LookAt(Camera.mainCamera.transform.position);
        background.Rotate(90.0f, 0.0f, 0.0f);
    }

    public void HideHQ()
    {
        // Hide at update, keep this message
        isActive = false;

        isHideAnimating = true;
        showOrHideAnimationStartTime = Time.realtimeSinceStartup * hideAnimationUpdateSpeed;

        features.GetComponent<SoldierMove>().DoNotTakeNextTouch();
    }

    public void ShowMapOnUpdate()
    {
        // Consumed when the next hide finishes.
        showMap = true;
    }

}
