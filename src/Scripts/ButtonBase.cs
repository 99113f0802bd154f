/*
 * Grants command points when a left mouse click lands on this object.
 */
using UnityEngine;

public class ButtonBase : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit hit = new RaycastHit();
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Counts only hits within the clickHitAccuracy distance whose transform is this
            // object's own transform.
            if (Physics.Raycast(ray, out hit, GameSettings.clickHitAccuracy) && transform == hit.transform)
            {
                CommandPoints.AddCommandPoints(742);
            }


        }
    }
}
