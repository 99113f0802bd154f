/*
 * Drives the post-mission debrief screen. On Start it grades the mission, pays command points for
 * newly earned stars, fills the title, topic and score texts, places soldier models with rank
 * badges, advances campaign progress and saves. Update then animates only the newly earned stars.
 * Each star starts a coroutine that counts its difficulty bonus up in the score texts. Each
 * soldier whose rank changed gets a timed chain of coroutines (salute, badge swap, particles,
 * sounds), delayed by the star time computed in Start. Button handlers pick the next scene, and
 * the share buttons open a yes/no alert whose answer posts to Facebook or Twitter.
 */
using UnityEngine;
using System.Collections;

public class MenuDebrief : MonoBehaviour
{
    public AudioClip starSound;

    public Transform levelStartSoldier;
    public Transform deltaForce;
    public Transform machineGunner;
    public Transform medic;
    public Transform airborne;
    public Transform grenadier;
    public Transform tombStone;
    public Transform rank;

    /// <summary>
    /// Ranks each active soldier held when the level started, filled by ProcessSoldiers.
    /// DrawSoldiers indexes it in parallel with SoldierStorage.activeSoldiers, so it needs at least
    /// as many entries.
    /// </summary>
    public SoldierStorage.SoldierRanks[] oldRanks;

    private bool showOutro;
    /// <summary>
    /// Extra promotion delay of one waitDelayPromote (0.9 s) per star newly earned in this run.
    /// Start sums it and DrawSoldiers adds it to waitTimeToPromote, so promotions play after the
    /// stars. Example: going from 1 to 3 stars gives 1.8 s.
    /// </summary>
    private float waitDelayTimeToPromoteFromStars = 0.0f;
    /// <summary>
    /// Base delay before rank changes play. WaitToChangeRank then waits a further
    /// waitTimeToChangeRank before swapping the badge.
    /// </summary>
    private float waitTimeToPromote = 1.15f;
    private float waitTimeToChangeRank = 0.5f;
    private float waitDelayPromote = 0.9f;

    public Transform promoteRankParticle;

    /// <summary>
    /// Cleared by the first WaitToPromote that finds a changed rank.
    /// </summary>
    private bool isFirstPromotion = true;

    //Audio
    private bool isPromotionAudioSetToPlay = false;
    public AudioClip promotionAudio;
    /// <summary>
    /// Delay between the rank texture swap and promotionEffectAudio.
    /// </summary>
    public float promotionEffectAudioDelay = 0.25f;
    public AudioClip promotionEffectAudio;

    /// <summary>
    /// Delay from a star launching to the start of its difficulty bonus count-up.
    /// </summary>
    private float difficultyBonusTextDelay = 0.1f;
    public AudioClip difficultyBonusAudio;

    /// <summary>
    /// Launch time per star index, in the shifted seconds used by Update. A value of 0 means not
    /// launched, which lets LaunchStar act once per star and keeps Update holding the star at scale
    /// 0.
    /// </summary>
    private float[] launchedStars = new float[3];

    private int difficultyBonusPoints;
    private int levelEndBonusPoints;

    private bool isEasyDifficultyBonus = false;
    private bool isMediumDifficultyBonus = false;
    private bool isHardDifficultyBonus = false;

    /// <summary>
    /// Bonus currently displayed during the count-up. It only grows, toward difficultyMaxPoints.
    /// </summary>
    private int tempDifficultyBonusPoints = 0;
    /// <summary>
    /// Base total (summed level CP plus level-end bonus), set when a star's bonus starts. The total
    /// text shows it plus tempDifficultyBonusPoints.
    /// </summary>
    private int tempTotalPoints = 0;
    /// <summary>
    /// Running sum of the bonuses of every star launched so far. It caps the count-up.
    /// </summary>
    private int difficultyMaxPoints = 0;

    /// <summary>
    /// Time left until the next count-up step. Each step resets it to difficultyBonusTextCooldown,
    /// so the number climbs at most once per 0.02 s and at most once per frame.
    /// </summary>
    private float difficultyBonusTextCooldownCounter = 0;
    private float difficultyBonusTextCooldown = 0.02f;

    /// <summary>
    /// Fractions of the current star's bonus that size each count-up step. WaitToSetDiffiCultyBonus
    /// writes the results into lowInt and highInt.
    /// </summary>
    private float lowIntFactor = 0.07f;
    private float highIntFactor = 0.11f;

    /// <summary>
    /// Step range for the int overload of Random.Range, whose upper bound is exclusive. These
    /// starting values are overwritten before Update first steps, because the flags that enable
    /// stepping are set together with the new range.
    /// </summary>
    private int lowInt = 17;
    private int highInt = 29;

    /// <summary>
    /// Score texts of LevelStat2 and LevelStat3, cached in Start for the per-frame count-up.
    /// </summary>
    private SpriteText difficultuBonusSpriteText;
    private SpriteText totalPointsSpriteText;

    /// <summary>
    /// Stars earned in this run (0 on failure) and stars stored for the level before this run.
    /// Update animates only indices starsAlready to starsGotThisLevel - 1.
    /// </summary>
    private int starsGotThisLevel;
    private int starsAlready;

    /// <summary>
    /// Chooses which network alertButtonClickedEvent posts to. FacebookButton and TwitterButton set
    /// it just before showing the alert.
    /// </summary>
    private bool wasFacebookClicked = true;

    /// <summary>
    /// Reads nextLevel before it is advanced at the end of this method, so the title and
    /// starsAlready refer to the level just played.
    /// </summary>
    private void Start()
    {
        title = MenuProperties.nextLevel + ". " + TextManager.GetText("LEVEL_" + MenuProperties.nextLevel + "_TITLE");
        starsAlready = MenuProperties.levelStars[MenuProperties.nextLevel - 1];
        if (LevelStatics.isMissionPlayedSuccessfully)
        {
            starsGotThisLevel = LevelStatics.GetLevelStars();
            // Bonuses are paid only when the stored star count rises, and only for tiers not yet
            // held: star 1 pays Easy, star 2 Medium, star 3 Hard. Example: stored 1, earned 3 pays
            // Medium plus Hard and adds 2 × 0.9 s of promotion delay. A replay with equal or fewer
            // stars pays nothing and leaves the stored count unchanged.
            if (MenuProperties.levelStars[MenuProperties.nextLevel - 1] < LevelStatics.GetLevelStars())
            {
                int bonusPoints = 0;
                switch (LevelStatics.GetLevelStars())
                {
                    case 1:
                        bonusPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusEasy);
                        waitDelayTimeToPromoteFromStars += waitDelayPromote;
                        break;
                    case 2:
                        if (MenuProperties.levelStars[MenuProperties.nextLevel - 1] == 0)
                        {
                            bonusPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusEasy);
                            waitDelayTimeToPromoteFromStars += waitDelayPromote;
                        }
                        bonusPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusMedium);
                        waitDelayTimeToPromoteFromStars += waitDelayPromote;
                        break;
                    case 3:
                        // When the stored count is 2, neither branch runs and only the Hard bonus
                        // is added below.
                        if (MenuProperties.levelStars[MenuProperties.nextLevel - 1] == 0)
                        {
                            bonusPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusEasy);
                            bonusPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusMedium);
                            waitDelayTimeToPromoteFromStars += (waitDelayPromote * 2);
                        }
                        else if (MenuProperties.levelStars[MenuProperties.nextLevel - 1] == 1)
                        {
                            bonusPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusMedium);
                            waitDelayTimeToPromoteFromStars += waitDelayPromote;
                        }
                        bonusPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusHard);
                        waitDelayTimeToPromoteFromStars += waitDelayPromote;
                        break;
                }
                // Kept for the count-up in Update, which stops once the displayed bonus reaches
                // it.
                difficultyBonusPoints = bonusPoints;
                CommandPoints.AddCommandPoints(bonusPoints);
                MenuProperties.SetLevelStars(MenuProperties.nextLevel - 1, LevelStatics.GetLevelStars());
            }
            topic = TextManager.GetText("MISSION_SUCCESS");
            // The level-end bonus is shown on every success, whether or not new stars were earned.
            levelEndBonusPoints = GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.LevelEnd);
        }
        else
        {
            topic = TextManager.GetText("MISSION_FAILED");
            //change topic color to red
            transform.parent.FindChild("Topic").GetComponent<SpriteText>().Color = Color.red;
            //disable share buttons
            Transform buttons = transform.parent.FindChild("Share");
            for (int i = 0; i < buttons.GetChildCount(); i++)
            {
                buttons.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Disabled");
            }
        }
        transform.parent.FindChild("MissionName").GetComponent<SpriteText>().Text = title;
        transform.parent.FindChild("Topic").GetComponent<SpriteText>().Text = topic;

        // Looked up after both outcome branches, so success and failure use the same stat rows.
        // LevelStat2 holds the difficulty bonus and LevelStat3 the total.
        difficultuBonusSpriteText = transform.parent.FindChild("LevelStats").FindChild("LevelStat2").FindChild("Score").GetComponent<SpriteText>();
        totalPointsSpriteText = transform.parent.FindChild("LevelStats").FindChild("LevelStat3").FindChild("Score").GetComponent<SpriteText>();

        // Order matters here. ProcessSoldiers fills oldRanks, and waitDelayTimeToPromoteFromStars
        // is final before DrawSoldiers reads them. Drawing also reads activeSoldiers before
        // MoveActiveSoldiersToLiving or EmptyActiveSoldiers below change them.
        ProcessSoldiers();
        SetStars();
        SetStatTexts();
        DrawSoldiers();


        PlayerPurchasedStuff.clearSpendables();

        // Campaign progress advances only after a successful campaign mission. Passing
        // MAX_LEVEL_COUNT wraps nextLevel and campaignProgress back to 1 and flags the outro for
        // ContinueButton. CalculateCompletedLevelNumber relies on this wrap.
        if (LevelStatics.isMissionPlayedSuccessfully && !MenuProperties.isSingleMission)
        {
            MenuProperties.nextLevel++;
            MenuProperties.campaignProgress++;
            if (MenuProperties.levelProgress < MenuProperties.nextLevel)
            {
                MenuProperties.levelProgress = MenuProperties.nextLevel;
            }
            if (MenuProperties.nextLevel > SoldiersGlobalData.MAX_LEVEL_COUNT)
            {
                showOutro = true;
                MenuProperties.nextLevel = 1;
                MenuProperties.campaignProgress = 1;
            }
        }
        // Resets the menu stack so it holds only MenuMain.
        MenuProperties.clearStack();
        MenuProperties.menuStack.Push("MenuMain");

        // Campaign soldiers are kept in the living roster; single-mission soldiers are discarded.
        if (!MenuProperties.isSingleMission)
        {
            SoldierStorage.MoveActiveSoldiersToLiving();
        }
        else
        {
            SoldierStorage.EmptyActiveSoldiers();
        }
        // Saves after every state change above, so progress and stars persist even if the player
        // leaves without pressing Continue.
        SaveSystem.Save();
        SaveSystem.SaveSoldiers();
    }

    /// <summary>
    /// Runs three per-frame jobs: reapplying the title and topic until they stick, scaling newly
    /// earned stars in with a bounce, and stepping the difficulty-bonus count-up.
    /// </summary>
    private void Update()
    {
        int starsToShow = starsGotThisLevel;
        float seconds = Time.timeSinceLevelLoad;
        // Star Y scale is multiplied by this 480/512 factor.
        float ratio = 480.0f / 512.0f;
        float starFlyTime = 0.75f;

        float defaultStarScale = 7.0f;
        float starAppearTime = 0.5f;
        float starsDelay = 0.4f;

        // The text is assigned again every frame until a frame starts with the SpriteText already
        // reporting the title. After that, this check is skipped.
        if (!isTitleSet)
        {
            if (transform.parent.FindChild("MissionName").GetComponent<SpriteText>().Text == title)
            {
                isTitleSet = true;
            }
            transform.parent.FindChild("MissionName").GetComponent<SpriteText>().Text = title;
        }

        if (!isTopicSet)
        {
            if (transform.parent.FindChild("Topic").GetComponent<SpriteText>().Text == topic)
            {
                isTopicSet = true;
            }
            transform.parent.FindChild("Topic").GetComponent<SpriteText>().Text = topic;
        }


        // Shifts the clock by one star slot (0.75 + 0.4 s) per star already held, so the first new
        // star still launches 0.5 s after load. Example with starsAlready 1 and starsGotThisLevel
        // 3: star 1 launches once t + 1.15 > 1.65 (t > 0.5 s), and star 2 once t + 1.15 > 2.8 (t >
        // 1.65 s).
        seconds += (starFlyTime + starsDelay) * starsAlready;
        for (int i = starsAlready; i < starsToShow; i++)
        {
            if (seconds > i * (starFlyTime + starsDelay) + starAppearTime)
            {
                LaunchStar(i, seconds);
            }
        }

        // Stars below starsAlready are not touched here and keep their scene scale; SetStars
        // already made them visible.
        float starScale = defaultStarScale;
        for (int i = starsAlready; i < starsToShow; i++)
        {
            if (launchedStars[i] > 0.0f)
            {
                float tmpSeconds;
                // Elapsed flight is scaled by 0.75 and clamped to starFlyTime. bounceOut therefore
                // runs its full curve in 1 s of real time and then holds at its end value of 1.
                tmpSeconds = (seconds - launchedStars[i]) * starFlyTime;
                if (tmpSeconds > starFlyTime) tmpSeconds = starFlyTime;

                starScale = bounceOut(tmpSeconds, 0, 1.0f, starFlyTime) * starScale;
            }
            else
            {
                // An unlaunched star stays at scale 0, even though SetStars enabled its renderer.
                starScale = 0;
            }
            transform.parent.FindChild("Stars").FindChild("Star" + i).localScale = new Vector3(starScale, starScale * ratio, starScale);
        }

        // The three branches run the same step. Only one flag is set at a time, by the most recent
        // WaitToSetDiffiCultyBonus.
        if (isEasyDifficultyBonus)
        {
            // Counting stops at whichever limit is lower: the sum of launched-star bonuses or the
            // total awarded in Start.
            if (tempDifficultyBonusPoints < difficultyMaxPoints && tempDifficultyBonusPoints < difficultyBonusPoints)
            {
                if (difficultyBonusTextCooldownCounter <= 0)
                {
                    difficultyBonusTextCooldownCounter = difficultyBonusTextCooldown;
                    // Example: if the current star's bonus were 200, lowInt is 14 and highInt is
                    // 22, so each step adds 14 to 21 before clamping.
                    tempDifficultyBonusPoints += UnityEngine.Random.Range(lowInt, highInt);
                    if (tempDifficultyBonusPoints > difficultyMaxPoints)
                    {
                        tempDifficultyBonusPoints = difficultyMaxPoints;
                    }
                    // The total shown is the base total plus the bonus shown so far, so both
                    // numbers climb together.
                    difficultuBonusSpriteText.Text = Functions.GetSpaceToCPAmount(tempDifficultyBonusPoints.ToString());
                    totalPointsSpriteText.Text = Functions.GetSpaceToCPAmount((tempTotalPoints + tempDifficultyBonusPoints).ToString());
                }
                else
                {
                    // Decremented only on frames that do not step.
                    difficultyBonusTextCooldownCounter -= Time.deltaTime;
                }
            }
        }
        else if (isMediumDifficultyBonus)
        {
            if (tempDifficultyBonusPoints < difficultyMaxPoints && tempDifficultyBonusPoints < difficultyBonusPoints)
            {
                if (difficultyBonusTextCooldownCounter <= 0)
                {
                    difficultyBonusTextCooldownCounter = difficultyBonusTextCooldown;
                    tempDifficultyBonusPoints += UnityEngine.Random.Range(lowInt, highInt);
                    if (tempDifficultyBonusPoints > difficultyMaxPoints)
                    {
                        tempDifficultyBonusPoints = difficultyMaxPoints;
                    }
                    difficultuBonusSpriteText.Text = Functions.GetSpaceToCPAmount(tempDifficultyBonusPoints.ToString());
                    totalPointsSpriteText.Text = Functions.GetSpaceToCPAmount((tempTotalPoints + tempDifficultyBonusPoints).ToString());
                }
                else
                {
                    difficultyBonusTextCooldownCounter -= Time.deltaTime;
                }
            }
        }
        else if (isHardDifficultyBonus)
        {
            if (tempDifficultyBonusPoints < difficultyMaxPoints && tempDifficultyBonusPoints < difficultyBonusPoints)
            {
                if (difficultyBonusTextCooldownCounter <= 0)
                {
                    difficultyBonusTextCooldownCounter = difficultyBonusTextCooldown;
                    tempDifficultyBonusPoints += UnityEngine.Random.Range(lowInt, highInt);
                    if (tempDifficultyBonusPoints > difficultyMaxPoints)
                    {
                        tempDifficultyBonusPoints = difficultyMaxPoints;
                    }
                    difficultuBonusSpriteText.Text = Functions.GetSpaceToCPAmount(tempDifficultyBonusPoints.ToString());
                    totalPointsSpriteText.Text = Functions.GetSpaceToCPAmount((tempTotalPoints + tempDifficultyBonusPoints).ToString());
                }
                else
                {
                    difficultyBonusTextCooldownCounter -= Time.deltaTime;
                }
            }
        }
    }
    /// <summary>
    /// Stores the launch time once per index, then plays that star's particle system. It also
    /// schedules the star sound after 0.2 s and the bonus count-up after difficultyBonusTextDelay.
    /// Later calls for the same index do nothing, because the stored time is above 0 (launch needs
    /// seconds &gt; 0.5).
    /// </summary>
    private void LaunchStar(int index, float time)
    {
        if (launchedStars[index] <= 0)
        {
            launchedStars[index] = time;
            transform.parent.FindChild("Stars").FindChild("particle_star_earned" + index).GetComponent<ParticleSystem>().Play();

            StartCoroutine("PlayStarSound");
            StartCoroutine(WaitToSetDiffiCultyBonus(difficultyBonusTextDelay, index));
        }
    }
    /// <summary>
    /// Maps the star index to its tier (0 Easy, 1 Medium, 2 Hard) and raises the count-up cap by
    /// that tier's bonus. It sizes the step range to 7%–11% of that bonus and selects the matching
    /// branch in Update. Because difficultyMaxPoints and tempDifficultyBonusPoints are never reset,
    /// each star's count continues from where the previous one stopped.
    /// </summary>
    private IEnumerator WaitToSetDiffiCultyBonus(float seconds, int index)
    {
        yield return new WaitForSeconds(seconds);
        switch (index)
        {
            case 0:
                // Every star sets tempTotalPoints to the same base value.
                tempTotalPoints = LevelStatics.GetAllSummedCP() + levelEndBonusPoints;
                difficultyMaxPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusEasy);
                isEasyDifficultyBonus = true;
                isMediumDifficultyBonus = false;
                isHardDifficultyBonus = false;
                lowInt = (int)(lowIntFactor * GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusEasy));
                highInt = (int)(highIntFactor * GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusEasy));

                if (difficultyBonusAudio != null) AudioSource.PlayClipAtPoint(difficultyBonusAudio, Vector3.zero);
                break;
            case 1:
                tempTotalPoints = LevelStatics.GetAllSummedCP() + levelEndBonusPoints;
                difficultyMaxPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusMedium);
                isEasyDifficultyBonus = false;
                isMediumDifficultyBonus = true;
                isHardDifficultyBonus = false;
                lowInt = (int)(lowIntFactor * GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusMedium));
                highInt = (int)(highIntFactor * GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusMedium));
                if (difficultyBonusAudio != null) AudioSource.PlayClipAtPoint(difficultyBonusAudio, Vector3.zero);
                break;
            case 2:
                tempTotalPoints = LevelStatics.GetAllSummedCP() + levelEndBonusPoints;
                difficultyMaxPoints += GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusHard);
                isEasyDifficultyBonus = false;
                isMediumDifficultyBonus = false;
                isHardDifficultyBonus = true;
                lowInt = (int)(lowIntFactor * GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusHard));
                highInt = (int)(highIntFactor * GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.DifficultyBonusHard));

                if (difficultyBonusAudio != null) AudioSource.PlayClipAtPoint(difficultyBonusAudio, Vector3.zero);
                break;
        }
    }

    private IEnumerator PlayStarSound()
    {
        yield return new WaitForSeconds(0.2f);
        AudioSource.PlayClipAtPoint(starSound, Vector3.zero);
    }

    /// <summary>
    /// Fills LevelStat0–3 once at start: summed level CP, the level-end bonus, a difficulty bonus
    /// of "0" that Update later counts up, and the total without that bonus. The "-1" default is
    /// always replaced, since i covers exactly the four cases.
    /// </summary>
    private void SetStatTexts()
    {
        for (int i = 0; i < 4; i++)
        {
            string scoreString = "-1";
            switch (i)
            {
                case 0:
                    scoreString = Functions.GetSpaceToCPAmount(LevelStatics.GetAllSummedCP().ToString());
                    break;
                case 1:
                    scoreString = Functions.GetSpaceToCPAmount(levelEndBonusPoints.ToString());
                    break;
                case 2:
                    scoreString = "0";
                    break;
                case 3:
                    scoreString = Functions.GetSpaceToCPAmount((LevelStatics.GetAllSummedCP() + levelEndBonusPoints).ToString());
                    break;
            }
            transform.parent.FindChild("LevelStats").FindChild("LevelStat" + i).FindChild("Score").GetComponent<SpriteText>().Text = scoreString.ToString();
        }
    }
    
    /// <summary>
    /// Easing curve that rises from start to start + delta over duration and bounces on the way.
    /// Time is normalised to 0..1 and split at 1/2.75, 2/2.75 and 2.5/2.75 into four parabolas
    /// (7.5625 is 2.75 squared), each reaching delta at its ends. Example: normalised 0.5 falls in
    /// the second segment, with offset −0.0455, giving 0.75 + 0.0156 = 0.7656 of delta. At 1 the
    /// last segment gives exactly delta.
    /// </summary>
    public static float bounceOut(float time, float start, float delta, float duration)
    {
        if ((time = time / duration) < 0.36363637f)
        {
            return delta * (7.5625f * time * time) + start;
        }
        if (time < 0.72727275f)
        {
            float offset;
            offset = time - 0.54545456f;
            time = offset;
            return delta * (7.5625f * offset * time + 0.75f) + start;
        }
        if (time < 0.90909094f)
        {
            float offsetMid;
            offsetMid = time - 0.8181818f;
            time = offsetMid;
            return delta * (7.5625f * offsetMid * time + 0.9375f) + start;
        }
        float offsetEnd;
        offsetEnd = time - 0.95454544f;
        time = offsetEnd;
        return delta * (7.5625f * offsetEnd * time + 0.984375f) + start;
    }
    /// <summary>
    /// Shows the higher of the stored and newly earned star counts, so a weaker replay still shows
    /// the best result. Update animates the scale of only the new stars.
    /// </summary>
    private void SetStars()
    {
        int starsToShow = starsGotThisLevel;
        if (starsToShow < starsAlready)
        {
            starsToShow = starsAlready;
        }
        for (int i = 0; i < starsToShow; i++)
        {
            transform.parent.FindChild("Stars").FindChild("Star" + i).GetComponent<MeshRenderer>().enabled = true;
        }
    }

    /// <summary>
    /// Spawns a copy of model in a row slot centred on x = 0, with 30 units between slots, turns it
    /// by π and scales it to 7. Each animation state gets a random speed so the loops are out of
    /// step. Example: totalCount 4 puts counters 0–3 at x = −45, −15, 15 and 45.
    /// </summary>
    private Transform DrawModel(Transform model, int counter, int totalCount)
    {
        Transform soldierTemp = (Transform)Instantiate(model, new Vector3(30.0f * (-(totalCount - 1) / 2f + counter), -76.0f, -160.0f), Quaternion.identity);
        soldierTemp.transform.RotateAroundLocal(new Vector3(0.0f, 1.0f, -0.06f), Mathf.PI);
        soldierTemp.transform.localScale = new Vector3(7.0f, 7.0f, 7.0f);
        if (soldierTemp.transform.animation != null)
        {
            foreach (AnimationState state in soldierTemp.transform.animation)
            {
                state.speed = UnityEngine.Random.Range(0.4F, 1.2F);
            }
        }
        return soldierTemp;
    }

    /// <summary>
    /// Lays out the active soldiers first, then one slot per purchased specialist type. The shared
    /// counter makes the specialists continue the row. Only regular soldiers get a rank badge and a
    /// promotion sequence.
    /// </summary>
    private void DrawSoldiers()
    {
        if (SoldierStorage.activeSoldiers == null)
        {
            return;
        }
        int counter = 0;
        SoldierStorage.SoldierData[] soldiers = SoldierStorage.activeSoldiers;
        int totalCount = SoldierStorage.GetTotalSoldierCount();
        // Promotions wait for the star animation: 1.15 s base plus the star delay. Example: 1.15 +
        // 1.8 = 2.95 s when two new stars were earned.
        waitTimeToPromote += waitDelayTimeToPromoteFromStars;
        for (int index = 0; index < soldiers.Length; index++)
        {
            SoldierStorage.SoldierData soldierData = soldiers[index];
            // Same x that DrawModel computes for this slot, taken before counter is incremented so
            // the rank badge lines up with the model.
            float x = 30.0f * (-(totalCount - 1) / 2f + counter);

            Transform soldierTemp;

            if (!soldierData.isDead)
            {

                soldierTemp = DrawModel(levelStartSoldier, counter, totalCount);
                // Living soldiers get their own face: every material on Cylinder002 whose name
                // contains soldier_face takes the faceId texture from Resources.
                for (int j = 0; j < soldierTemp.Find("Cylinder002").renderer.materials.Length; j++)
                {
                    if (soldierTemp.Find("Cylinder002").renderer.materials[j].name.Contains("soldier_face"))
                    {
                        soldierTemp.Find("Cylinder002").renderer.materials[j].mainTexture = (Texture2D)Resources.Load("SoldierFace/soldier_face" + soldierData.faceId, typeof(Texture2D));
                    }
                }
            }
            else
            {
                // Dead soldiers appear as a tombstone lifted 4 units. It still gets a rank badge
                // and a promotion coroutine below.
                soldierTemp = DrawModel(tombStone, counter, totalCount);
                soldierTemp.transform.Translate(new Vector3(0.0f, 4.0f, 0.0f));
            }
            counter++;

            Transform rankTemp = (Transform)Instantiate(rank, new Vector3(x, -26.0f, -160.0f), rank.transform.rotation);
            // The badge first shows the rank held at level start; WaitToChangeRank swaps it later.
            rankTemp.renderer.material.SetTexture("_MainTex", RankTextureFetcher.GetTexture(oldRanks[index], false));

            // Started for every soldier; WaitToPromote does nothing when the rank is unchanged.
            // All soldiers receive the same delay, so their promotions play together.
            StartCoroutine(WaitToPromote(waitTimeToPromote, soldierTemp, rankTemp, oldRanks[index], SoldierStorage.GetRank(soldierData.xp)));

            // Promotion audio is scheduled only once: for the first soldier whose model has a
            // CharacterBase and whose rank changed. It plays 0.5 s before the promotions, clamped
            // at 0.
            if (!isPromotionAudioSetToPlay && soldierTemp.GetComponent<CharacterBase>() != null && oldRanks[index] != SoldierStorage.GetRank(soldierData.xp))
            {
                isPromotionAudioSetToPlay = true;
                StartCoroutine(WaitToPlayPromotionAudio(waitTimeToPromote > 0.5f ? waitTimeToPromote - 0.5f : 0.0f));
            }

            // Names are shown only in the campaign; single-mission badges stay blank.
            if (!MenuProperties.isSingleMission)
            {
                rankTemp.GetComponentInChildren<SpriteText>().Text = soldierData.name;
            }
            else
            {
                rankTemp.GetComponentInChildren<SpriteText>().Text = string.Empty;
            }
        }

        // Each purchased specialist type takes one slot whatever its count. It is drawn alive or
        // as a tombstone according to its specialistData entry; the entries read are 0, 1, 2, 4
        // and 5.
        int deltaForceCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.deltaForce);
        if (deltaForceCount > 0)
        {
            Transform specialistTemp;
            if (SoldierStorage.specialistData[0].alive)
            {
                specialistTemp = DrawModel(deltaForce, counter, totalCount);
            }
            else
            {
                specialistTemp = DrawModel(tombStone, counter, totalCount);
                specialistTemp.transform.Translate(new Vector3(0.0f, 4.0f, 0.0f));
            }

            counter++;
        }

        int machineGunCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.machineGunner);
        if (machineGunCount > 0)
        {
            Transform specialistTemp;
            if (SoldierStorage.specialistData[1].alive)
            {
                specialistTemp = DrawModel(machineGunner, counter, totalCount);
            }
            else
            {
                specialistTemp = DrawModel(tombStone, counter, totalCount);
                specialistTemp.transform.Translate(new Vector3(0.0f, 4.0f, 0.0f));
            }
            counter++;
        }

        int medicCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.medic);
        if (medicCount > 0)
        {
            Transform specialistTemp;
            if (SoldierStorage.specialistData[2].alive)
            {
                specialistTemp = DrawModel(medic, counter, totalCount);
            }
            else
            {
                specialistTemp = DrawModel(tombStone, counter, totalCount);
                specialistTemp.transform.Translate(new Vector3(0.0f, 4.0f, 0.0f));
            }
            counter++;
        }

        int airborneCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.airborne);
        if (airborneCount > 0)
        {
            Transform specialistTemp;
            if (SoldierStorage.specialistData[4].alive)
            {
                specialistTemp = DrawModel(airborne, counter, totalCount);
            }
            else
            {
                specialistTemp = DrawModel(tombStone, counter, totalCount);
                specialistTemp.transform.Translate(new Vector3(0.0f, 4.0f, 0.0f));
            }
            counter++;
        }
        int grenadierCount = PlayerPurchasedStuff.GetItemCount(PlayerPurchasedStuff.ItemType.grenadier);
        if (grenadierCount > 0)
        {
            Transform specialistTemp;
            if (SoldierStorage.specialistData[5].alive)
            {
                specialistTemp = DrawModel(grenadier, counter, totalCount);
            }
            else
            {
                specialistTemp = DrawModel(tombStone, counter, totalCount);
                specialistTemp.transform.Translate(new Vector3(0.0f, 4.0f, 0.0f));
            }
            counter++;
        }
    }

    /// <summary>
    /// After the delay, a changed rank plays the attention animation once on layer 200, then the
    /// badge swap after waitTimeToChangeRank (0.5 s). Example: with a 2.95 s delay the salute
    /// starts at 2.95 s, the badge changes at 3.45 s and its effect sound plays at 3.70 s.
    /// </summary>
    private IEnumerator WaitToPromote(float seconds, Transform soldier, Transform rankTransform, SoldierStorage.SoldierRanks oldRank, SoldierStorage.SoldierRanks newRank)
    {
        yield return new WaitForSeconds(seconds);
        if (oldRank != newRank)
        {
            if (isFirstPromotion)
            {
                isFirstPromotion = false;
                waitTimeToPromote -= waitDelayTimeToPromoteFromStars;
            }
            //play pride animation
            if (soldier != null && soldier.GetComponent<CharacterBase>() != null && soldier.transform.animation["attention"] != null)
            {
                soldier.transform.animation["attention"].wrapMode = WrapMode.Once;
                soldier.transform.animation["attention"].layer = 200;
                soldier.transform.animation.CrossFade("attention");
            }
            StartCoroutine(WaitToChangeRank(waitTimeToChangeRank, rankTransform, newRank));
        }
    }
    /// <summary>
    /// Spawns the promotion particle at the badge position offset by −5 on z, sets the new rank
    /// texture and schedules promotionEffectAudio.
    /// </summary>
    private IEnumerator WaitToChangeRank(float seconds, Transform rankTransform, SoldierStorage.SoldierRanks newRank)
    {
        yield return new WaitForSeconds(seconds);
        Instantiate(promoteRankParticle, rankTransform.position + new Vector3(0.0f, 0.0f, -5.0f), promoteRankParticle.rotation);
        rankTransform.renderer.material.SetTexture("_MainTex", RankTextureFetcher.GetTexture(newRank, false));
        StartCoroutine(WaitToPlayPromotionEffectAudio(promotionEffectAudioDelay));
    }

    /// <summary>
    /// Both promotion audio coroutines skip playback when their clip is unassigned.
    /// </summary>
    private IEnumerator WaitToPlayPromotionAudio(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (promotionAudio != null)
        {
            AudioSource.PlayClipAtPoint(promotionAudio, Vector3.zero);
        }
    }
    private IEnumerator WaitToPlayPromotionEffectAudio(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (promotionEffectAudio != null)
        {
            AudioSource.PlayClipAtPoint(promotionEffectAudio, Vector3.zero);
        }
    }

    /// <summary>
    /// Must run before DrawSoldiers, which indexes oldRanks by soldier.
    /// </summary>
    private void ProcessSoldiers()
    {
        oldRanks = LevelStatics.GetSoldierRanksInLevelStart();
    }

    /// <summary>
    /// In the campaign, the next scene follows the nextLevel that Start already advanced: the outro
    /// after the last level, the chapter 2 and 3 intros on first arrival at levels 11 and 21,
    /// otherwise the briefing. Branches that change chapter-intro flags save again, since Start
    /// saved before the change. A won single mission ends single-mission mode and returns to
    /// chapter select; a lost one goes back to the briefing.
    /// </summary>
    private void ContinueButton()
    {
        if (!MenuProperties.isSingleMission)
        {
            if (showOutro)
            {
                MenuProperties.ResetIsChapterIntroShown();
                SaveSystem.Save();
                SaveSystem.SaveSoldiers();
                GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("chapter4_intro", -550.0f);
            }
            else if (MenuProperties.nextLevel == 11 && !MenuProperties.isChapterIntroShown[1])
            {
                MenuProperties.isChapterIntroShown[1] = true;
                SaveSystem.Save();
                SaveSystem.SaveSoldiers();
                GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("chapter2_intro", -550.0f);
            }
            else if (MenuProperties.nextLevel == 21 && !MenuProperties.isChapterIntroShown[2])
            {
                MenuProperties.isChapterIntroShown[2] = true;
                SaveSystem.Save();
                SaveSystem.SaveSoldiers();
                GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("chapter3_intro", -550.0f);
            }
            else
            {
                GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("Briefing", -550.0f);
            }
        }
        else if(LevelStatics.isMissionPlayedSuccessfully)
        {
            MenuProperties.isSingleMission = false;
            GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("ChapterSelect", -550.0f);
        }
        else
        {
            GameObject.FindGameObjectWithTag("LevelLoader").GetComponent<LevelLoad>().Load("Briefing", -550.0f);
        }
    }

    /// <summary>
    /// Recovers the level just finished from state that Start already advanced. Example: finishing
    /// campaign level 10 makes nextLevel 11, so this returns 10. Finishing the last level wraps
    /// campaignProgress to 1, so it returns MAX_LEVEL_COUNT. Single missions do not advance
    /// nextLevel, so it is returned as is.
    /// </summary>
    private int CalculateCompletedLevelNumber()
    {
        int completedLevelNumber = 0;
        if (MenuProperties.campaignProgress == 1)
        {
            completedLevelNumber = SoldiersGlobalData.MAX_LEVEL_COUNT;
        }
        else
        {
            completedLevelNumber = MenuProperties.nextLevel - 1;
        }
        if (MenuProperties.isSingleMission)
        {
            completedLevelNumber = MenuProperties.nextLevel;
        }
        return completedLevelNumber;
    }

    #region social networking

    /// <summary>
    /// Paired with OnDisable, so the handler is removed whenever this object is disabled.
    /// </summary>
    void OnEnable()
    {
        // listen for alert button clicks
        EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
    }
    void OnDisable()
    {
        EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
    }
    /// <summary>
    /// Receives the label of the pressed alert button. Only a match with the localized YES posts,
    /// to the network chosen by wasFacebookClicked, with the completed level number formatted into
    /// the message.
    /// </summary>
    void alertButtonClickedEvent(string text)
    {
        if (text == TextManager.GetText("YES"))
        {
            if (wasFacebookClicked)
            {
                SocialNetworking.PostMessageWithLinkAndLinkToImageFacebook(string.Format(TextManager.GetText("FACEBOOK_MESSAGE"), CalculateCompletedLevelNumber()),
                                                            tinyTroopersURL, TextManager.GetText("GAME_NAME"), facebookImageURL, TextManager.GetText("FACEBOOK_CAPTION"));
            }
            else
            {
                SocialNetworking.PostMessageTwitter(string.Format(TextManager.GetText("TWITTER_MESSAGE"), CalculateCompletedLevelNumber()));
            }
        }
    }
    private const string facebookImageURL = "http://games.example/tinytroopers/images/screenshot_2.jpg";
    private const string tinyTroopersURL = "http://games.example/tinytroopers/";
    #endregion social networking


    /// <summary>
    /// Placeholders until Start fills them. Update keeps reapplying them until isTitleSet and
    /// isTopicSet are set.
    /// </summary>
    private string title = "--";
    private string topic = "--";
    bool isTitleSet = false;
    bool isTopicSet = false;

    #region button functions
    /// <summary>
    /// Loads MenuMain directly with Application.LoadLevel rather than through LevelLoad.
    /// </summary>
    private void BackButton()
    {
        Application.LoadLevel("MenuMain");
    }
    /// <summary>
    /// The flag must be set before the alert, since the shared alert callback reads it to pick the
    /// network. The buttons are passed as NO then YES, and the callback matches the YES label.
    /// </summary>
    private void FacebookButton()
    {
        wasFacebookClicked = true;
        EtceteraAndroid.showAlert("Facebook", TextManager.GetText("FACEBOOK_QUESTION"), TextManager.GetText("NO"), TextManager.GetText("YES"));
    }
    private void TwitterButton()
    {
        wasFacebookClicked = false;
        EtceteraAndroid.showAlert("Twitter", TextManager.GetText("TWITTER_QUESTION"), TextManager.GetText("NO"), TextManager.GetText("YES"));
    }
    #endregion button functions
}
