/*
 * Turns one finished touch into a group move order. LateUpdate accepts the touch only while the
 * level is running, the game is not paused, allowMove is true and no one-frame skip is pending.
 * StartMoving then raycasts to find the target point and sends every object tagged Soldier toward
 * it, with the others placed on a circle around it. It also spawns a marker prefab at that point.
 */
using UnityEngine;
using System.Collections;

public class SoldierMove : MonoBehaviour
{
	public Transform gotoPrefab;

    /// <summary>
    /// Minimum seconds between orders that pass resetPath as true; orders inside this window still
    /// move the soldiers, but with resetPath false.
    /// </summary>
    private float resetPathTimeCooldown = 0.5f;

    public float randomPositionDistanceFromClick = 4.0f;
    public float  gotoPositionY = 0.5f;

    public bool isDebug = false;


	private Vector3 gotoPosition;

    public bool allowMove = true;

    /// <summary>
    /// Set by DoNotTakeNextTouch and cleared at the end of the next LateUpdate, so only that
    /// frame's touch is ignored.
    /// </summary>
    private bool doNotTakeNextTouch = false;

    private float lastStartSoldierMoveCommandTime;

    void LateUpdate () 
	{
        if (LevelStatics.isLevelGameOn && !PauseGame.IsPaused() && !doNotTakeNextTouch && allowMove)
        {
            if (Input.touchCount == 1)
            {
                Touch[] touches = Input.touches;
                if (touches[0].phase == TouchPhase.Ended)
                {
                    if (GameSettings.IsAllowableTouchPosition(touches[0].position.x, touches[0].position.y))
                    {
                        Ray ray = Camera.main.ScreenPointToRay(touches[0].position);
                        StartMoving(ray);
                    }
                }
            }
        }

        if(doNotTakeNextTouch)
        {
            doNotTakeNextTouch = false;
        }
	}

    public void DoNotTakeNextTouch()
    {
        doNotTakeNextTouch = true;
    }

	/// <summary>
	/// After the delay, turns off emission on the given transform's ParticleEmitter; if the
	/// transform is null, it does nothing.
	/// </summary>
	IEnumerator WaitToGo(float seconds, Transform someTransform)
	{
		yield return new WaitForSeconds(seconds);
		if (someTransform != null)
        {
            someTransform.GetComponent<ParticleEmitter>().emit = false;
        }
	}

    public Vector3 GetGotoPosition()
    {
        return gotoPosition;
    }

    private void StartMoving(Ray ray)
    {
        bool passToNextCheck = false;

        bool rayHitPerformed = false;
        RaycastHit hit = new RaycastHit();

        // This first raycast accepts any layer but keeps the hit only if its collider is tagged
        // Water. Otherwise a second raycast, limited to the Ground layer, runs.
        if (Physics.Raycast(ray, out hit, GameSettings.clickHitAccuracy))
        {
            if (hit.collider.tag == "Water")
            {
                gotoPosition = hit.point;
                rayHitPerformed = true;
                passToNextCheck = true;
            }
        }

        if (!rayHitPerformed)
        {
            int groundMask = 1 << LayerMask.NameToLayer("Ground");
            if (Physics.Raycast(ray, out hit, GameSettings.clickHitAccuracy, groundMask))
            {
                gotoPosition = hit.point;
                passToNextCheck = true;
            }
        }

        if (passToNextCheck)
        {
            GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
            Vector3[] soldierRandomPositions = new Vector3[soldiers.Length];

            float circleAngle = Random.Range(0.0f, 0.7f);

            for (int i = 0; i < soldierRandomPositions.Length; i++)
            {
                // Example: with 4 soldiers each step is 2π/6 ≈ 1.05 rad plus up to 0.35 rad of
                // jitter, added to a start angle of 0 to 0.7 rad.
                circleAngle += ( 2.0f * Mathf.PI / (soldierRandomPositions.Length + 2) ) + Random.Range(0.0f, 0.35f);

                soldierRandomPositions[i].x = Mathf.Sin(circleAngle);
                soldierRandomPositions[i].z = Mathf.Cos(circleAngle);

                // y stays 0, so the offsets lie flat at radius randomPositionDistanceFromClick,
                // which is 4 by default.
                soldierRandomPositions[i] *= randomPositionDistanceFromClick;
            }

            bool resetPath = false;
            if (Time.time > lastStartSoldierMoveCommandTime + resetPathTimeCooldown)
            {
                lastStartSoldierMoveCommandTime = Time.time;
                resetPath = true;
            }

            for (int i = 0; i < soldiers.Length; i++)
            {
                CharacterSoldier soldierScript = soldiers[i].GetComponent<CharacterSoldier>();
                if (soldierScript != null)
                {
                    // The soldier at index 0 is sent to the exact point; the others get their
                    // circle offset.
                    if (i == 0)
                    {
                        soldierScript.StartMoving(gotoPosition, resetPath);
                    }
                    else
                    {
                        soldierScript.StartMoving(gotoPosition + soldierRandomPositions[i], resetPath);
                    }
                }
            }

            rayHitPerformed = true;

            // The marker is raised by gotoPositionY and tilted to the surface normal of whichever
            // hit set gotoPosition.
            Instantiate(
                            gotoPrefab,
                            gotoPosition + new Vector3(0.0f, gotoPositionY, 0.0f),
                            Quaternion.FromToRotation(Vector3.up, hit.normal)
                        );
        }
    }
}
