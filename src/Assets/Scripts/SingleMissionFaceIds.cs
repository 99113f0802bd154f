/*
 * Passes up to 8 face ids between scenes through static state. Save copies them and sets a flag,
 * Get returns the array once and then null until the next save, and Reset zeroes it. Soldiers
 * beyond the eighth are ignored, and Get hands out the shared array itself, so a later Save or
 * Reset changes what the caller holds.
 */
using UnityEngine;

public static class SingleMissionFaceIds
{
    static int[] tempFaceIds = new int[8];
    static bool isSaved = false;

    public static void SaveSingleMissionFaceIds( SoldierStorage.SoldierData[] activeSoldiers)
    {
        isSaved = true;
        for(int i=0;i<activeSoldiers.Length && i<tempFaceIds.Length;i++)
        {
            tempFaceIds[i] = activeSoldiers[i].faceId;
        }
    }

    public static void ResetSingleMissionFaceIds()
    {
        isSaved = false;
        for (int i = 0; i < tempFaceIds.Length; i++)
        {
            tempFaceIds[i] = 0;
        }
    }

    public static int[] GetSingleMissionFaceIds()
    {
        if (isSaved)
        {
            isSaved = false;
            return tempFaceIds;
        }

        return null;
    }
}
