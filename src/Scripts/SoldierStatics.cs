/*
 * Holds one soldier's ID, name, rank and XP on a Unity component, read and written through plain
 * getters and setters; adding XP never changes the rank.
 */
using UnityEngine;

public class SoldierStatics : MonoBehaviour
{
    //Soldier unique ID
    int id = 0;
    //Soldier rank
    public SoldierStorage.SoldierRanks soldierRank;
    //Soldier name
    string soldierName = string.Empty;
    //Soldier XP
    private float soldierXP;

    Transform rankPlane;
    void Awake() {
    }
    void Start()
    {
    }
    void Update()
    {
    }

    public void SetName(string nam)
    {
        soldierName = nam;
    }
    public string GetName()
    {
        return soldierName;
    }
    public void SetID(int newID)
    {
        id = newID;
    }
    public int GetID()
    {
        return id;
    }
    /// <summary>
    /// Moves up one rank and returns true, or returns false and leaves the rank as it is when it is
    /// already General.
    /// </summary>
    bool IncreaseRank()
    {
        if (soldierRank != SoldierStorage.SoldierRanks.General)
        {
            // Adding 1 moves to the enum value one number higher, so underlying value 2 becomes 3.
            soldierRank = soldierRank + 1;
            return true;
        }
        return false;
    }
    public SoldierStorage.SoldierRanks GetRank()
    {
        return soldierRank;
    }
    public void SetRank(SoldierStorage.SoldierRanks soldierRankSet)
    {
        soldierRank = soldierRankSet;
    }
    public void AddXP(float xpAdd)
    {
        soldierXP += xpAdd;
    }
    public float GetXP()
    {
        return soldierXP;
    }
    public void SetXP(float xpSet)
    {
        soldierXP = xpSet;
    }
}
