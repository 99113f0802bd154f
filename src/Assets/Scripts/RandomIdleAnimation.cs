/*
 * Assigns each soldier a random idle animation through its CharacterBase, retrying to keep two
 * soldiers from sharing one. Soldiers come either from AddSoldier calls, cleared by
 * ResetRandomIdles, or, when useLateUpdate is set, from every object tagged Soldier on the first
 * LateUpdate.
 */
using UnityEngine;

public class RandomIdleAnimation : MonoBehaviour
{
    /// <summary>
    /// Recorded in randomIdles for soldiers that have no idle animations.
    /// </summary>
    private string basicIdleCode = "FDKWJIIQO382ASL";

    private bool isStarted = false;

    private GameObject[] soldiers;
    private string[] randomIdles;

    void Start ()
    {
	
	}

    public bool useLateUpdate = false;

    void LateUpdate()
    {
        if (useLateUpdate && !isStarted)
        {
            isStarted = true;
            SetRandomIdles();
        }
    }

    public void ResetRandomIdles()
    {
        soldiers = null;
        randomIdles = null;
    }

    /// <summary>
    /// Grows the array by one and copies the old entries; e.g. two soldiers become three, with the
    /// new one last.
    /// </summary>
    public void AddSoldier(Transform soldier)
    {
        if (soldiers == null || soldiers.Length == 0)
        {
            soldiers = new GameObject[1];
            soldiers[0] = soldier.gameObject;
        }
        else
        {
            GameObject[] tempArray = new GameObject[soldiers.Length];
            for (int i = 0; i < tempArray.Length; i++)
            {
                tempArray[i] = soldiers[i];
            }

            soldiers = new GameObject[soldiers.Length + 1];
            for (int i = 0; i < tempArray.Length; i++)
            {
                soldiers[i] = tempArray[i];
            }

            soldiers[soldiers.Length - 1] = soldier.gameObject;
        }
    }

    public void SetRandomIdles()
    {
        if (useLateUpdate)
            soldiers = GameObject.FindGameObjectsWithTag("Soldier");

        randomIdles = new string[soldiers.Length];

        for (int i = 0; i < soldiers.Length; i++)
        {
            CharacterBase characterScript = soldiers[i].transform.GetComponent<CharacterBase>();
            if (characterScript.GetIdleAnimationCount() > 0)
            {
                randomIdles[i] = characterScript.SetRandomIdleAnimation();
                // Check if the idle is unique while the soldier's idles can still be, else run it again.
                for (int j = 0; j < randomIdles.Length; j++)
                {
                    // A duplicate is retried for the same soldier only while its index is below
                    // its idle count; e.g. with 3 idles, the fourth soldier (i = 3) keeps a
                    // duplicate.
                    if (j != i && randomIdles[j] == randomIdles[i] && i < characterScript.GetIdleAnimationCount())
                    {
                        i--;
                        break;
                    }
                }
            }
            else
            {
                // Still called for soldiers without idles; the fixed code is recorded in place of
                // its result.
                characterScript.SetRandomIdleAnimation();
                randomIdles[i] = basicIdleCode;
            }
        }
    }


}
