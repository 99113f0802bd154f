/*
 * Shows a soldier's rank icon as a screen-space GUITexture that follows the soldier. The icon
 * fades up to alpha 0.4 while the health bar is hidden and down to zero while it is shown. Start
 * takes the rank from the parent's SoldierStatics, clones the indicator and sizes it; Update
 * tracks the position and fades the icon; OnDestroy removes the clone.
 */
using UnityEngine;

public class RankIndicator : MonoBehaviour
{
    private Transform myTransform;

    public Transform rankIndicator;
    public Transform healthBar;
    private HealthBar healthBarScript;

    private float fadeInTimeCounter;
    private float fadeOutTimeCounter;
    private Color color;
    private bool fadeIn;
    private bool fadeOut;

    public float scaleFactor = 0.02f;

    private float fadeInTime = 0.7f;
    public float fadeOutTime = 0.7f;
    private float maxAlpha = 0.4f;

    void Awake()
    {
        myTransform = transform;
    }

	void Start () 
	{
        SoldierStorage.SoldierRanks soldierRank = myTransform.parent.GetComponent<SoldierStatics>().GetRank();

        // The texture is set before cloning, so the copy carries it.
        rankIndicator.guiTexture.texture = RankTextureFetcher.GetTexture(soldierRank, true);

        rankIndicator = (Transform)Instantiate(rankIndicator, rankIndicator.position, rankIndicator.rotation);

        Rect pos = rankIndicator.guiTexture.pixelInset;
        float ratio = (float)Screen.width / Screen.height;
        // Example: on a 1920x1080 screen with scaleFactor 0.02, the height is 38.4 and the width
        // is 38.4 * 1.778 ≈ 68.3. The negative half offsets centre the icon on its position.
        pos.height = Screen.width * scaleFactor;
        pos.width = pos.height * ratio;
        pos.x = pos.width * -0.5f;
        pos.y = pos.height * -0.5f;
        rankIndicator.guiTexture.pixelInset = pos;

        Vector3 newPos = Camera.mainCamera.WorldToScreenPoint(myTransform.position);
        // Dividing by the screen size turns pixels into 0..1 viewport coordinates for the
        // GUITexture; z sets its draw order.
        newPos.x = newPos.x / Screen.width;
        newPos.y = newPos.y / Screen.height;
        newPos.z = GameSettings.zValueForRank;
        rankIndicator.position = newPos;

        healthBarScript = healthBar.GetComponent<HealthBar>();
    }

	void Update () 
	{
        Vector3 newPos = Camera.mainCamera.WorldToScreenPoint(myTransform.position);
        newPos.x = newPos.x / Screen.width;
        newPos.y = newPos.y / Screen.height;
        newPos.z = GameSettings.zValueForRank;
        rankIndicator.position = newPos;

        if (!healthBarScript.IsHealthBarActive())
        {
            // Alpha rises by deltaTime / fadeInTime each frame, so 0 to 0.4 takes 0.28 s. The
            // counter starts at zero, so the first fading frame only reloads the counter and
            // clears fadeIn; alpha is still below the maximum, so the next frame sets fadeIn
            // again.
            if (rankIndicator.guiTexture.color.a < maxAlpha)
            {
                fadeIn = true;
            }
            if (fadeIn)
            {
                if (fadeInTimeCounter <= 0.0f)
                {
                    fadeInTimeCounter = fadeInTime;
                    fadeIn = false;
                }
                else
                {
                    fadeInTimeCounter -= Time.deltaTime;

                    color = rankIndicator.guiTexture.color;
                    if (color.a < maxAlpha)
                    {
                        color.a += Time.deltaTime * (1.0f / fadeInTime);
                        if (color.a > maxAlpha) color.a = maxAlpha;
                        rankIndicator.guiTexture.color = color;
                    }
                }
            }
        }
        else
        {
            // This mirrors the fade-in: alpha falls by deltaTime / fadeOutTime each frame, so 0.4
            // to 0 takes 0.28 s with the default 0.7.
            if (rankIndicator.guiTexture.color.a > 0.0f)
            {
                fadeOut = true;
            }
            if (fadeOut)
            {
                if (fadeOutTimeCounter <= 0.0f)
                {
                    fadeOutTimeCounter = fadeOutTime;
                    fadeOut = false;
                }
                else
                {
                    fadeOutTimeCounter -= Time.deltaTime;

                    color = rankIndicator.guiTexture.color;
                    if (color.a > 0.0f)
                    {
                        color.a -= Time.deltaTime * (1.0f / fadeOutTime);
                        if (color.a < 0.0f) color.a = 0.0f;
                        rankIndicator.guiTexture.color = color;
                    }
                }
            }
        }
	}

    void OnDestroy()
    {
        // The clone was created without a parent, so it has to be destroyed along with this
        // component.
        if(rankIndicator != null)
        {
            Destroy(rankIndicator.gameObject);
        }
    }
}
