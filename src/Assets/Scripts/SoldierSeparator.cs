/*
 * Keeps soldiers from bunching up and supplies random dodge moves. Every checkEveryNSeconds,
 * Update calls DoSeparation, which moves at most one soldier per check. Dodge is called from
 * outside, for example when a paratrooper lands or is called in.
 */
using UnityEngine;

public class SoldierSeparator : MonoBehaviour 
{
    public float checkEveryNSeconds = 0.6f;

    private float nextCheckTime;

    public float minDistance = 4.0f;
    public float minDistanceDodge = 5.0f;

    private GameObject[] soldiers;
    private int soldiersLength;

    private CameraFollowTarget followTarget;

	// Use this for initialization
	void Start () 
    {
        // The first check runs one interval after start, not on the first frame.
        nextCheckTime = Time.time + checkEveryNSeconds;
        followTarget = Camera.main.GetComponent<CameraFollowTarget>();
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (nextCheckTime < Time.time)
        {
            DoSeparation();

            nextCheckTime = Time.time + checkEveryNSeconds;
        }
    }

    /// <summary>
    /// Returns a point on a circle in the XZ plane with radius minDistance, or twice that when
    /// strong. For example, angle 0 gives (0,0,4) or (0,0,8) with the default 4.
    /// </summary>
    private Vector3 GenerateRandomPoint(bool strong)
    {
        Vector3 point = new Vector3(0.0f, 0.0f, 0.0f);
        float angle = Random.Range(0.0f, 2.0f * Mathf.PI);

        point.x = Mathf.Sin(angle);
        point.z = Mathf.Cos(angle);

        if (strong)
        {
            point *= 2.0f * minDistance;
        }
        else
        {
            point *= minDistance;
        }

        return point;
    }

    /// <summary>
    /// Casts a ray of length minDistanceDodge from one unit above the soldier. While the ray hits
    /// something, the next angle is drawn from the following 72-degree sector. At most four
    /// directions are tested; if all are blocked, the fifth point is returned untested.
    /// </summary>
    private Vector3 GenerateRandomDodgePoint(Transform soldier)
    {
        Vector3 point = new Vector3(0.0f, 0.0f, 0.0f);
        float angle = Random.Range(0.0f, 2.0f * Mathf.PI);

        point.x = Mathf.Sin(angle);
        point.z = Mathf.Cos(angle);

        point *= minDistanceDodge;

        //check raycast if collider exists

        int generateRandomPointTryCount = 1;

        float rayAngleSplit = 2.0f * Mathf.PI / 5.0f;

        float rayAngleRangeMin = angle;
        float rayAngleRangeMax = angle + rayAngleSplit;

        while (true)
        {
            Vector3 rayDirection = point;
            if (Physics.Raycast(soldier.position + new Vector3(0.0f, 1.0f, 0.0f), rayDirection, minDistanceDodge))
            {
                point = new Vector3(0.0f, 0.0f, 0.0f);
                angle = Random.Range(rayAngleRangeMin, rayAngleRangeMax);

                point.x = Mathf.Sin(angle);
                point.z = Mathf.Cos(angle);

                point *= minDistanceDodge;

                rayAngleRangeMin += rayAngleSplit;
                rayAngleRangeMax += rayAngleSplit;
            }
            else
            {
                break;
            }

            generateRandomPointTryCount++;
            if(generateRandomPointTryCount >= 5)break;
        }

        return point;
    }

    private void AddWayPointFor(GameObject soldierToMove)
    {
        CharacterBase soldierScript = soldierToMove.GetComponent<CharacterBase>();
        CharacterSoldier soldierMoveScript = soldierToMove.GetComponent<CharacterSoldier>();

        // A moving soldier gets the plain offset through StartMovingSeparation; an idle one is
        // sent to an absolute point twice minDistance away.
        if (soldierScript.isMoving)
        {
            soldierMoveScript.StartMovingSeparation(GenerateRandomPoint(false), true);
        }
        else
        {
            soldierMoveScript.StartMoving(soldierMoveScript.transform.position + GenerateRandomPoint(true), true);
        }

    }

    private void DoSeparation()
    {
        soldiers = GameObject.FindGameObjectsWithTag("Soldier");
        soldiersLength = soldiers.Length;

        if (soldiersLength < 2)
        {
            return;
        }

        // For each soldier, finds the nearest soldier later in the array. The first pair closer
        // than minDistance triggers a single move, and the search stops.
        for (int i = 0; i < soldiersLength - 1; i++)
        {
            float distanceMin = float.PositiveInfinity;
            int index = 0;

            for (int j = i + 1; j < soldiersLength; j++)
            {
                float distance = Vector3.Distance(soldiers[i].transform.position, soldiers[j].transform.position);
                if (distance < distanceMin)
                {
                    distanceMin = distance;
                    index = j;
                }
            }

            if (distanceMin < minDistance)
            {
                // The soldier the camera follows stays put and the other one of the pair moves
                // instead.
                if (followTarget.target.GetInstanceID() == soldiers[i].transform.GetInstanceID())
                {
                    AddWayPointFor(soldiers[index]);
                }
                else
                {
                    AddWayPointFor(soldiers[i]);
                }
                
                break;
            }
        }
    }

    /// <summary>
    /// Only idle soldiers dodge. When landing over a soldier, the target is lowered by the
    /// soldier's controller height before the random offset is added.
    /// </summary>
    public void Dodge(Transform soldier, bool isLandingOverSoldier)
    {
        CharacterSoldier soldierScript = soldier.GetComponent<CharacterSoldier>();
        if (soldierScript != null && !soldierScript.isMoving)
        {
            if (!isLandingOverSoldier)
            {
                soldierScript.StartMoving(soldier.position + GenerateRandomDodgePoint(soldier), true);
            }
            else
            {
                soldierScript.StartMoving(
                    soldier.position - new Vector3(0.0f, soldier.GetComponent<CharacterController>().bounds.size.y, 0.0f) + GenerateRandomDodgePoint(soldier), true);
            }
        }
    }
}
