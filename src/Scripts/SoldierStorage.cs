using UnityEngine;
using System;
using System.Collections.Generic;

public static class SoldierStorage
{
    //Active soldiers are soldiers that setup to start the game with in Hungry Level
    public static SoldierData[] activeSoldiers;
    public enum SoldierRanks
    {
        Rookie,
        Private,
        Corporal,
        Sergeant,
        Lieutenant,
        Captain,
        Major,
        Colonel,
        General
    }
    
    //XP value of soldier rank ranges
    public static float privateXP = 2000;       //Rookie - Private
    /// <summary>
    /// Each threshold must exceed the one before it, starting from privateXP. GetRank and
    /// SetDataValuesRelatedToRank rely on that order, and these fields stay writable at runtime.
    /// </summary>
    public static float corporalXP = 6000;      //Private - Corporal
    public static float sergeantXP = 12000;     //Copral - Sergeant
    public static float lieutenantXP = 20000;   //Sergeant - Lieutenant
    public static float captainXP = 35000;      //Lieutenant - Captain 
    public static float majorXP = 60000;        //Captain - Major
    public static float colonelXP = 80000;      //Major - Colonel
    public static float generalXP = 100000;     //Colonel - General

    //Soldier data in action
    private struct RookieData
    {
        /// <summary>
        /// Per-rank stats, copied into a soldier by SetDataValuesRelatedToRank according to the XP
        /// range.
        /// </summary>
        public const int shootingRound = 2;
        public const float shootingCooldown = 0.8f;
        public const float hp = 30f;
    }
    private struct PrivateData
    {
        public const int shootingRound = 2;
        public const float shootingCooldown = 0.75f;
        public const float hp = 36f;
    }
    private struct CorporalData
    {
        public const int shootingRound = 3;
        public const float shootingCooldown = 0.7f;
        public const float hp = 42f;
    }
    private struct SergeantData
    {
        public const int shootingRound = 3;
        public const float shootingCooldown = 0.6f;
        public const float hp = 48f;
    }
    private struct LieutenantData
    {
        public const int shootingRound = 4;
        public const float shootingCooldown = 0.55f;
        public const float hp = 54f;
    }
    private struct CaptainData
    {
        public const int shootingRound = 4;
        public const float shootingCooldown = 0.5f;
        public const float hp = 60f;
    }
    private struct MajorData
    {
        public const int shootingRound = 5;
        public const float shootingCooldown = 0.4f;
        public const float hp = 66f;
    }
    private struct ColonelData
    {
        public const int shootingRound = 5;
        public const float shootingCooldown = 0.35f;
        public const float hp = 72f;
    }
    private struct GeneralData
    {
        public const int shootingRound = 6;
        public const float shootingCooldown = 0.3f;
        public const float hp = 78f;
    }

    //Stars related to HP
    private static bool isHpRelatedToStarsSet = false;
    //Rank name or specialist and value = 0 : 1 star soldier, value = 1 : 2 star soldier, value = 2 : 3 star soldier
    private static Dictionary<string, float[]> hpRelatedToStars = new Dictionary<string, float[]>();

    //Soldiers who will be prompted to the Hungary level basement
    //Newly recruited soldiers will be allocated in this array
    //Prompted soldiers are same in game, allocated to the bases
    //When they die, the data will be allocated to deadSoldiers array
    //If they survives the game, the data will be allocated to livingSoldiers array
    private static List<SoldierData> livingSoldiers = new List<SoldierData>(256);
    private static List<SoldierData> deadSoldiers = new List<SoldierData>(256);

    
    //Special soldier types that game allows the player to bring in the game
    public static SpecialistData[] specialistData = new SpecialistData[6];

    public static int GetTotalSoldierCount()
    {
        // activeSoldiers must be assigned before this runs. The total is active soldiers plus
        // purchased specialists of the five listed item types.
        return activeSoldiers.Length + PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.deltaForce) +
            PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.machineGunner) +
            PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.medic) +
            PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.airborne) +
            PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.grenadier);
    }

    //Getting, setting soldiers
    public static List<SoldierData> GetLivingSoldierList()
    {
        // Returns the stored list itself, so changes made by callers alter storage directly.
        return livingSoldiers;
    }
    public static List<SoldierData> GetDeadSoldierList()
    {
        return deadSoldiers;
    }
    public static void SetLivingSoldierList(List<SoldierData> soldiers)
    {
        // Replaces the stored reference; the passed list is kept as given.
        livingSoldiers = soldiers;
    }
    public static void SetDeadSoldierList(List<SoldierData> soldiers)
    {
        deadSoldiers = soldiers;
    }
    public static void KillActiveSoldier(int id)
    {
        //Looking for active soldier by id and if it's alive setting it's state to dead (this could be caused by soldier rookie level)
        if (activeSoldiers != null && activeSoldiers.Length > 0)
        {
            for (int i = 0; i < activeSoldiers.Length; i++)
            {
                // Marks every active soldier with this id, since the loop does not stop at the
                // first match.
                if (activeSoldiers[i].id == id)
                    activeSoldiers[i].isDead = true;
            }
        }
    }
    public static void AddKillToSoldier(int id)
    {
        //Finding soldier active by it's id and increasing the kill count on it
        if (activeSoldiers != null && activeSoldiers.Length > 0)
        {
            for (int i = 0; i < activeSoldiers.Length; i++)
            {
                // Stops at the first match, so only one soldier per id gains the kill.
                if (activeSoldiers[i].id == id)
                {
                    activeSoldiers[i].killCount++;
                    break;
                }
            }
        }
    }
    public static void AddXPToActiveSoldiers(float amount)
    {
        //Soldiers who are alive will gain XP
        if (LevelStatics.gameMode == GameSettings.GameMode.Mission && !MenuProperties.isSingleMission)
        {
            for (int i = 0; i < activeSoldiers.Length; i++)
            {
                if (!activeSoldiers[i].isDead)
                {
                    activeSoldiers[i].xp += amount;
                }
            }
        }
    }
    public static void AddLivingSoldier(SoldierData soldier)
    {
        //Recruiting new soldier
        livingSoldiers.Add(soldier);
    }
    public static void AddDeadSoldier(SoldierData soldier)
    {
        //Moving soldier to dead list because they died
        deadSoldiers.Add(soldier);
    }
    public static SoldierData GetLivingSoldier()
    {
        //Getting the best living soldier for the game
        SoldierData soldierData = new SoldierData();
        if (livingSoldiers.Count > 0)
        {
            int strongestSoldierId = 0;
            for (int i = 0; i < livingSoldiers.Count; i++)
            {
                // Starts from a default soldier with zero XP. With <= a tie goes to the later
                // entry, so the last of equally strong soldiers is picked.
                if (soldierData.xp <= livingSoldiers[i].xp)
                {
                    soldierData = livingSoldiers[i];
                    strongestSoldierId = i;
                }
            }
            //Remove strongest soldier from living soldiers so they can be added to the active list
            livingSoldiers.RemoveAt(strongestSoldierId);
        }
        // With no living soldiers this returns a default SoldierData: id 0, no name, zero XP and
        // zero stats.
        return soldierData;
    }
    public static void ResurrectEvacuatedSoldier(int id)
    {
        //Most probably soldier used water tower without evacuation 0% and if they die, this function resurrects them with their original position
        for (int i = 0; i < activeSoldiers.Length; i++)
        {
            if (activeSoldiers[i].id == id)
            {
                // Clears isDead on every active soldier with this id. It reads activeSoldiers
                // without a null check, so the array must be assigned first.
                activeSoldiers[i].isDead = false;
            }
        }
    }
    public static void MoveActiveSoldiersToLiving()
    {
        if (activeSoldiers == null)
            return;
        // Walking backwards appends soldiers to the living and dead lists in reverse array order.
        // Stats are recomputed from XP before storing, so XP earned during the level shows up as
        // rank stats.
        for (int i = activeSoldiers.Length - 1; i >= 0; i--)
        {
            if (!activeSoldiers[i].isDead)
                AddLivingSoldier(SetDataValuesRelatedToRank(ref activeSoldiers[i]));
            else
                AddDeadSoldier(SetDataValuesRelatedToRank(ref activeSoldiers[i]));
        }
        // This must run after the loop. It replaces the array and marks all specialists alive
        // again.
        EmptyActiveSoldiers();
    }
    public static void SetPromotionsIfNeeded()
    {
        //Soldiers who has XP less that the current recruitment level, gets promoted to the recruitment level rank XP value
        if (activeSoldiers != null)
        {
            for (int i = 0; i < activeSoldiers.Length; i++)
            {
                // This only ever raises XP. Soldiers already at or above the recruit-level
                // threshold keep their XP and stats.
                if (activeSoldiers[i].xp < GetRankXPValue(PlayerPurchasedStuff.GetRecruitLevel()))
                {
                    activeSoldiers[i].xp = GetRankXPValue(PlayerPurchasedStuff.GetRecruitLevel());
                    // Array elements can be passed by ref, so the active soldier is updated in
                    // place with no write-back.
                    SetDataValuesRelatedToRank(ref activeSoldiers[i]);
                }
            }
        }
        if (livingSoldiers != null)
        {
            for (int i = 0; i < livingSoldiers.Count; i++)
            {
                if (livingSoldiers[i].xp < GetRankXPValue(PlayerPurchasedStuff.GetRecruitLevel()))
                {
                    // List elements are struct copies, so the soldier is copied out, changed and
                    // written back; assigning to a field of livingSoldiers[i] directly would not
                    // compile.
                    SoldierData soldier = livingSoldiers[i];
                    soldier.xp = GetRankXPValue(PlayerPurchasedStuff.GetRecruitLevel());
                    SetDataValuesRelatedToRank(ref soldier);
                    livingSoldiers[i] = soldier;
                }
            }
        }
    }
    public static void ResetSpecialists()
    {
        //Sets specialist types to the game
        specialistData[0].type = PlayerPurchasedStuff.ItemType.deltaForce;
        specialistData[1].type = PlayerPurchasedStuff.ItemType.machineGunner;
        specialistData[2].type = PlayerPurchasedStuff.ItemType.medic;
        specialistData[3].type = PlayerPurchasedStuff.ItemType.extraSoldier;
        specialistData[4].type = PlayerPurchasedStuff.ItemType.airborne;
        specialistData[5].type = PlayerPurchasedStuff.ItemType.grenadier;
        //Setting the specialists alive
        for (int i = 0; i < specialistData.Length; i++)
        {
            specialistData[i].alive = true;
        }
    }
    public static void EmptyActiveSoldiers()
    {
        //Clearing the active soldiers and resetting the specialists
        activeSoldiers = new SoldierData[0];
        ResetSpecialists();
    }

    //Returns the count of living soldiers
    public static int GetLivingSoldierCount()
    {
        //Soldiers who are sleeping at the basement
        return livingSoldiers.Count;
    }
    //Returns the count of all soldiers
    public static int GetRectruitedSoldierCount()
    {
        //Soldiers living in beds, who are prompted and soldiers who are dead
        //When insert coin menu shows up, the active soldier list is empty so it's needs to be checked
        if (activeSoldiers != null)
            return livingSoldiers.Count + deadSoldiers.Count + activeSoldiers.Length;
        else
            return livingSoldiers.Count + deadSoldiers.Count;
    }
    //Returns the best living soldiers depending on the kill counts
    public static SoldierData[] GetTopSoldiers(int count)
    {
        //Mapping living and dead soldier jsons into one array
        SoldierData[] bestSoldiers = new SoldierData[livingSoldiers.Count + deadSoldiers.Count];
        int bestSoldiersCounter = 0;

        for (int i = 0; i < livingSoldiers.Count; i++)
        {
            bestSoldiers[bestSoldiersCounter] = livingSoldiers[i];
            bestSoldiersCounter++;
        }
        for (int i = 0; i < deadSoldiers.Count; i++)
        {
            bestSoldiers[bestSoldiersCounter] = deadSoldiers[i];
            bestSoldiersCounter++;
        }

        //Sortding the merged array
        Array.Sort(bestSoldiers, delegate(SoldierData soldier1, SoldierData soldier2) { return soldier1.killCount.CompareTo(soldier2.killCount); });

        //Returns the top soldiers custom count
        SoldierData[] topCountSoldiers = new SoldierData[count];
        //If total soldier count is lower that asked count, we should clear the list
        if (livingSoldiers.Count + deadSoldiers.Count < count)
            topCountSoldiers = new SoldierData[(livingSoldiers.Count + deadSoldiers.Count)];

        //Asinging the most killer soldiers to the living queue
        for (int i = 0; i < topCountSoldiers.Length; i++)
        {
            // Reads from the end of the ascending array so the highest kill count comes first. For
            // example, 5 soldiers and count 3 return sorted indices 4, 3 and 2.
            topCountSoldiers[i] = bestSoldiers[bestSoldiers.Length - 1 - i];
        }

        return topCountSoldiers;
    }
    //Returns current rank of soldier depending on the current XP - it defines the rank of soldier in the gameplay
    public static SoldierRanks GetRank(float xp)
    {
        // Lower bounds are inclusive: 1999.9 XP is Rookie, 2000 is Private and 6000 is Corporal.
        if (xp < privateXP )
        {
            return SoldierRanks.Rookie;
        }
        else if(xp  >= privateXP && xp < corporalXP)
        {
            return SoldierRanks.Private;
        }
        else if (xp >= corporalXP && xp < sergeantXP)
        {
            return SoldierRanks.Corporal;
        }
        else if (xp >= sergeantXP && xp < lieutenantXP)
        {
            return SoldierRanks.Sergeant;
        }
        else if(xp >= lieutenantXP && xp < captainXP)
        {
            return SoldierRanks.Lieutenant;
        }
        else if (xp >= captainXP && xp < majorXP)
        {
            return SoldierRanks.Captain;
        }
        else if (xp >= majorXP && xp < colonelXP)
        {
            return SoldierRanks.Major;
        }
        else if (xp >= colonelXP && xp < generalXP)
        {
            return SoldierRanks.Colonel;
        }
        else if(xp >= generalXP)
        {
            return SoldierRanks.General;
        }
        // Reached only when every comparison fails, which happens for NaN XP.
        return SoldierRanks.Rookie;
    }
    public static float GetRankXPValue(SoldierRanks soldierRank)
    {
        //Returns XP value depending on the soldier rank
        switch (soldierRank)
        {
            case SoldierRanks.Rookie:
                // Rookie is the floor at 0 XP. Values outside the enum also fall through to 0.
                return 0;
            case SoldierRanks.Private:
                return privateXP;
            case SoldierRanks.Corporal:
                return corporalXP;
            case SoldierRanks.Sergeant:
                return sergeantXP;
            case SoldierRanks.Lieutenant:
                return lieutenantXP;
            case SoldierRanks.Captain:
                return captainXP;
            case SoldierRanks.Major:
                return majorXP;
            case SoldierRanks.Colonel:
                return colonelXP;
            case SoldierRanks.General:
                return generalXP;
        }
        return 0;
    }

    //Setting soldier data depending on the XP condition
    public static SoldierData SetDataValuesRelatedToRank(ref SoldierData soldierData)
    {
        // Uses the same XP ranges as GetRank, so keep the two in step when thresholds change. A
        // NaN XP matches no branch and leaves the stats untouched.
        if (soldierData.xp < privateXP )
        {
            SetDataValues(ref soldierData, RookieData.shootingRound, RookieData.shootingCooldown, RookieData.hp);
        }
        else if (soldierData.xp >= privateXP && soldierData.xp < corporalXP)
        {
            SetDataValues(ref soldierData, PrivateData.shootingRound, PrivateData.shootingCooldown, PrivateData.hp);
        }
        else if (soldierData.xp >= corporalXP && soldierData.xp < sergeantXP)
        {
            SetDataValues(ref soldierData, CorporalData.shootingRound, CorporalData.shootingCooldown, CorporalData.hp);
        }
        else if (soldierData.xp >= sergeantXP && soldierData.xp < lieutenantXP)
        {
            SetDataValues(ref soldierData, SergeantData.shootingRound, SergeantData.shootingCooldown, SergeantData.hp);
        }
        else if (soldierData.xp >= lieutenantXP && soldierData.xp < captainXP)
        {
            SetDataValues(ref soldierData, LieutenantData.shootingRound, LieutenantData.shootingCooldown, LieutenantData.hp);
        }
        else if (soldierData.xp >= captainXP && soldierData.xp < majorXP)
        {
            SetDataValues(ref soldierData, CaptainData.shootingRound, CaptainData.shootingCooldown, CaptainData.hp);
        }
        else if (soldierData.xp >= majorXP && soldierData.xp < colonelXP)
        {
            SetDataValues(ref soldierData, MajorData.shootingRound, MajorData.shootingCooldown, MajorData.hp);
        }
        else if (soldierData.xp >= colonelXP && soldierData.xp < generalXP)
        {
            SetDataValues(ref soldierData, ColonelData.shootingRound, ColonelData.shootingCooldown, ColonelData.hp);
        }
        else if(soldierData.xp >= generalXP)
        {
            SetDataValues(ref soldierData, GeneralData.shootingRound, GeneralData.shootingCooldown, GeneralData.hp);
        }
        return soldierData;
    }
    private static void SetDataValues(ref SoldierData soldierData, int shootingRound, float shootingCooldown, float hp)
    {
        soldierData.shootingRound = shootingRound;
        soldierData.shootingCooldown = shootingCooldown;
        soldierData.hp = hp;
    }

    public static float GetHpIncreaseRelatedToStars(string rankOrSpecialist, int stars)
    {
        //Keeping stars related to HP extra additions for future support
        if (!isHpRelatedToStarsSet)
        {
            // The flag is set and the table is filled only on the first call. A second fill would
            // throw, because Dictionary.Add rejects duplicate keys.
            isHpRelatedToStarsSet = true;
            hpRelatedToStars.Add(SoldierRanks.Rookie.ToString(), new float[] {2, 0, -2});
            hpRelatedToStars.Add(SoldierRanks.Private.ToString(), new float[] { 2, 0, -2 });
            hpRelatedToStars.Add(SoldierRanks.Corporal.ToString(), new float[] { 2, 0, -2 });
            hpRelatedToStars.Add(SoldierRanks.Sergeant.ToString(), new float[] { 2, 0, -2 });
            hpRelatedToStars.Add(SoldierRanks.Lieutenant.ToString(), new float[] { 2, 0, -2 });
            hpRelatedToStars.Add(SoldierRanks.Captain.ToString(), new float[] { 2, 0, -2 });
            hpRelatedToStars.Add(SoldierRanks.Major.ToString(), new float[] { 2, 0, -2 });
            hpRelatedToStars.Add(SoldierRanks.Colonel.ToString(), new float[] { 2, 0, -2 });
            hpRelatedToStars.Add(SoldierRanks.General.ToString(), new float[] { 2, 0, -2 });

            hpRelatedToStars.Add("medic", new float[] { 2, 0, -2 });
            hpRelatedToStars.Add("machine_gunner", new float[] { 2, 0, -2 });
            hpRelatedToStars.Add("delta_force", new float[] { 2, 0, -2 });

            hpRelatedToStars.Add("paratrooper", new float[] { 2, 0, -2 });
            hpRelatedToStars.Add("airborne", new float[] { 2, 0, -2 });
            hpRelatedToStars.Add("grenadier", new float[] { 2, 0, -2 });
        }

        // Keys are case-sensitive. Ranks use the enum names such as "Rookie", and specialists use
        // the lowercase strings above.
        if (hpRelatedToStars.ContainsKey(rankOrSpecialist))
        {
            float[] data = hpRelatedToStars[rankOrSpecialist];
            // Stars 1 to 3 pick entries 0 to 2. One star gives 2 × the multiplier, two stars give
            // 0, and three stars give -2 × the multiplier. Unknown keys and other star counts give
            // 0.
            if (stars > 0 && stars < data.Length + 1)
                return data[stars - 1] * GameSettings.enemyBulletHitForceValueForStarsRelatedHPToSoldier;
        }
        return 0;
    }

    //Debug purposes
    public static void PrintDeadSoldiers()
    {
        for (int i = 0; i < deadSoldiers.Count; i++)
        {
            Debug.Log(i + ": " + deadSoldiers[i].name);
        }
    }
    public static void PrintAllSoldiers()
    {
        Debug.Log("Living:");
        for (int i = 0; i < livingSoldiers.Count; i++)
        {
            Debug.Log(i + ": " + livingSoldiers[i].name + ", faceId: " + livingSoldiers[i].faceId);
        }
        Debug.Log("Active:");
        for (int i = 0; i < activeSoldiers.Length; i++)
        {
            Debug.Log(i + ": " + activeSoldiers[i].name + ", faceId: " + activeSoldiers[i].faceId);
        }
        Debug.Log("Dead:");
        for (int i = 0; i < deadSoldiers.Count; i++)
        {
            Debug.Log(i + ": " + deadSoldiers[i].name + ", faceId: " + deadSoldiers[i].faceId);
        }
    }

    public static void GetGeneralData(ref float shootingRound, ref float shootingCooldown, ref float hp)
    {
        // shootingRound is an int widened to float for the ref parameter.
        shootingRound = GeneralData.shootingRound;
        shootingCooldown = GeneralData.shootingCooldown;
        hp = GeneralData.hp;
    }

    //Structs
    [Serializable]
    public struct SoldierData
    {
        public int id;
        public bool isDead;
        public string name;
        public float xp;
        public int shootingRound;
        public float shootingCooldown;
        public float hp;
        public int killCount;
        public int faceId;
    }
    public struct SpecialistData
    {
        public PlayerPurchasedStuff.ItemType type;
        public bool alive;
    }

    //Soldiers XP Types
    public enum XPType
    {
        None,
        Enemy,
        SpecialEnemy,
        Barrack,
        Tower,
        Bunker,
        RadioTower,
        LightVehicle,
        HeavyVehicle,
        LevelEnd,
        Missiles,
        EnemyRookie,
        EnemyGeneral,
        EnemyJuggernaut,
        EnemySuicide,
        EnemySniper
    }
}
