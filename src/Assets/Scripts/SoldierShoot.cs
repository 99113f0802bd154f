/*
 * Turns single-finger touch releases into attacks by the player's squad. Update runs only while
 * the level is on and the game is not paused. Each frame it calls HandleShooting, which on a touch
 * end either fires the selected special weapon or raycasts for a normal-weapon target, then resets
 * the meter. The special path needs StartMeterDrawing to set drawMeter first and a later Update to
 * turn that into shootSpecialWeapon. Normal-weapon targets make every Soldier-tagged character
 * shoot. Air strikes reuse five pooled indicators, and coroutines stamped with airStrikeNumber
 * delay the force, the audio and the indicator shutoff.
 */
using UnityEngine;
using System.Collections;


public class SoldierShoot : MonoBehaviour {

    public enum SoldierShootMode
    {
        SingleRound = 0,
        EndlessRound = 1
    }

    /// <summary>
    /// Static, so one value is shared by every SoldierShoot instance rather than held per
    /// component.
    /// </summary>
    public static SoldierShootMode soldierShootMode = SoldierShootMode.SingleRound;
    /// <summary>
    /// Set by Update while the meter is shown for an available weapon. HandleShooting reads it to
    /// send a released touch to ShootSpecialWeapon, and ResetMeterValues clears it.
    /// </summary>
    private bool shootSpecialWeapon = false;
    /// <summary>
    /// Looked up in Start on the object tagged Features and left null if that object is absent.
    /// ResetMeterValues and StartMeterDrawing check it before toggling allowMove.
    /// </summary>
    private SoldierMove soldierMoveScript;

    /*     EXPLOSIVE ITEM STUFF     */
    public Transform grenadePrefab;
    public Transform bazookaPrefab;
    public Transform specialWeaponMeterPrefab;
    /// <summary>
    /// GUITexture of the instantiated meter, not of the prefab; Start and Update resize its
    /// pixelInset to make it pulse.
    /// </summary>
    private GUITexture specialWeaponMeter;
    /// <summary>
    /// Raised by StartMeterDrawing and cleared by ResetMeterValues; the meter block in Update runs
    /// only while it is true.
    /// </summary>
    private bool drawMeter = false;
    /// <summary>
    /// Viewport coordinates in the 0..1 range, taken from the last single touch that began or moved
    /// while the meter was active.
    /// </summary>
    private float meterPositionX;
    private float meterPositionY;
    /// <summary>
    /// Both 256, so meterAspectRatio is 1 and the meter's width always equals its height.
    /// </summary>
    private float meterWidth = 256;
    private float meterHeight = 256;
    private float meterAspectRatio;
    /// <summary>
    /// Starting meter height as a share of screen height; on a 1080-pixel-tall screen, 1080 × 0.3 =
    /// 324 pixels.
    /// </summary>
    public float meterSizeHeightFactor = 0.3f;
    /// <summary>
    /// Lower bound of the pulse as a share of the start height; 324 × 0.9 = 291.6 pixels.
    /// </summary>
    public float meterMinSizeFactor = 0.9f;
    private float meterHeightMaxSizeInAnimation;
    private float meterHeightMinSizeInAnimation;
    /// <summary>
    /// Direction of the pulse; it flips when the height crosses the min or max bound.
    /// </summary>
    private bool isAnimationGoingSmaller = true;
    /// <summary>
    /// Pulse speed in pixels of height per second.
    /// </summary>
    public float meterAnimationSpeed = 250f;
    /// <summary>
    /// Scratch Rect reused for every pixelInset change, because the inset is edited as a copy and
    /// then assigned back.
    /// </summary>
    private Rect newPixelInset;
    public float grenadeExplosionTime = 2.0f;
    public float grenadeVelocity = 40f;
    public float grenadeAngle = 50f;
    public float bazookaRelativeForce = 3000f;
    public float bazookaExplosionTime = 2.0f;

    /// <summary>
    /// Start and ChangeActiveAmmunition overwrite this with the first weapon LevelStatics reports
    /// as available.
    /// </summary>
    public Ammunition.AmmunitionType activeAmmunition = Ammunition.AmmunitionType.Grenade;
    /// <summary>
    /// HUD label built as a letter plus the remaining count, for example "G(3)" with three
    /// grenades; noneString is used when no special weapon is available.
    /// </summary>
    public string activeAmmunitionString = string.Empty;
    public string noneString = "Non";
    public string bazookaString = "B";
    public string grenadeString = "G";
    public string airStrikeString = "A";


    
    /*     SHOOT YELL STUFF     */
    public AudioClip[] shootYellAudioClips;
    public Transform shootYell;
    public float shootYellCooldown = 2.0f;
    /// <summary>
    /// Time left before canShootYell comes back; Update counts it down only while canShootYell is
    /// false.
    /// </summary>
    private float shootYellCooldownCounter = 0f;
    /// <summary>
    /// Chance of yelling anyway while the cooldown is running.
    /// </summary>
    public float possibilityToShootYellInCooldown = 0.3f;
    private bool canShootYell = true;

    /*     AIR STRIKE STUFF     */
    public Transform airStrikeHitPositionIndicator;
    /// <summary>
    /// Pool of five indicators cloned once in Start and reused by every air strike.
    /// </summary>
    private Transform[] airStrikeHitPositionIndicators;
    /// <summary>
    /// Incremented per strike that hits ground. Shutoff coroutines compare against it so that an
    /// older strike cannot switch off indicators reused by a newer one.
    /// </summary>
    private int airStrikeNumber;
    public Transform airStrikeAmmoPrefab;
    public AudioClip[] airStrikeLaunchAudioClips;
    /// <summary>
    /// Reused result of the second, higher ray that snaps each indicator onto the ground.
    /// </summary>
    private RaycastHit airStrikeRayHit;

    /*     NOT SPECIAL WEAPON METER STUFF     */
    private GameObject lastNormalWeaponTarget = null;

    /*    STUFF FOR CALIBRATION SHOOTING    */
    private float lastNormalWeaponShootingTime = -1f;
    /// <summary>
    /// A normal shot more than this many seconds after the last calibration round starts a new one.
    /// </summary>
    private float normalWeaponShootingTouchCooldown = 1f;


    /// <summary>
    /// Delay before nearby enemies are told about a normal-weapon shot.
    /// </summary>
    public float waitTimeToTellWeaponShot = 0.5f;

    /* AIR STRIKE HIT POSITION INDICATOR */
    public float airStrikeHitPositionIndicatorPositionY = 0.7f;
    /// <summary>
    /// Base time an indicator keeps emitting; each indicator's random launch delay is added to it.
    /// </summary>
    public float airStrikeHitPositionIndicatorLifeTime = 2.5f;
    public float airStrikeAudioDelay = 2.0f;
    /// <summary>
    /// Largest horizontal distance of an indicator from the strike point.
    /// </summary>
    public float randomDistanceFromCenter = 10f;

    /* SPECIAL WEAPONS USED AT THIS LEVEL */
    private bool grenadeUsedAtThisLevel = false;
    private bool bazookaUsedAtThisLevel = false;
    private bool airstrikeUsedAtThisLevel = false;


    void Start () {

        // Ammunition setup runs only when a Features object exists; otherwise the field default
        // Grenade and an empty label stay.
        GameObject featuresObject = GameObject.FindGameObjectWithTag("Features");
        if (featuresObject != null)
        {
            soldierMoveScript = featuresObject.transform.GetComponent<SoldierMove>();
            // Picks the first available weapon in the order grenade, bazooka, air strike.
            if (LevelStatics.IsGrenades())
            {
                activeAmmunition = Ammunition.AmmunitionType.Grenade;
                activeAmmunitionString = grenadeString + "(" + LevelStatics.GetGrendeCount() + ")";
            }
            else if (LevelStatics.IsBazookas())
            {
                activeAmmunition = Ammunition.AmmunitionType.Bazooka;
                activeAmmunitionString = bazookaString + "(" + LevelStatics.GetBazookaCount() + ")";
            }
            else if (LevelStatics.IsAirStrikes())
            {
                activeAmmunition = Ammunition.AmmunitionType.AirStrike;
                activeAmmunitionString = airStrikeString + "(" + LevelStatics.GetAirStrikeCount() + ")";
            }
            else
            {
                activeAmmunition = Ammunition.AmmunitionType.None;
                activeAmmunitionString = noneString;
            }
            
        }


        if (specialWeaponMeterPrefab != null)
        {
            // The field is overwritten with the instance, so from here on it refers to the scene
            // copy, not the prefab.
            specialWeaponMeterPrefab = (Transform)Instantiate(specialWeaponMeterPrefab, Vector3.zero, specialWeaponMeterPrefab.rotation);
            specialWeaponMeter = specialWeaponMeterPrefab.guiTexture;
            meterAspectRatio = meterWidth / meterHeight;
            newPixelInset = specialWeaponMeter.guiTexture.pixelInset;
            // Sizes the meter from screen height, then offsets x and y by minus half the size so
            // the texture is centred on its transform. Example: height 324 gives width 324 and an
            // inset of (-162, -162, 324, 324).
            newPixelInset.height = Screen.height * meterSizeHeightFactor;
            newPixelInset.width = newPixelInset.height * meterAspectRatio;
            newPixelInset.x = newPixelInset.width * -0.5f;
            newPixelInset.y = newPixelInset.height * -0.5f;
            specialWeaponMeter.guiTexture.pixelInset = newPixelInset;
            // The start size becomes the top of the pulse and 90% of it the bottom.
            meterHeightMaxSizeInAnimation = newPixelInset.height;
            meterHeightMinSizeInAnimation = meterHeightMaxSizeInAnimation * meterMinSizeFactor;
        }

        if (shootYell != null)
        {
            // Replaces the reference with a scene instance whose audio only plays when
            // PlayShootYell asks for it.
            shootYell = (Transform)Instantiate(shootYell, transform.position, shootYell.rotation);
            shootYell.audio.playOnAwake = false;
            shootYell.audio.loop = false;
            // Starts the cooldown full, although canShootYell starts true, so the first yell is
            // not held back.
            shootYellCooldownCounter = shootYellCooldown;
        }

        /*   INITIALIZE AIR STRIKE HIT POSITION INDICATORS    */
        airStrikeHitPositionIndicators = new Transform[5];
        // Turned off on the source before cloning, so each clone starts without emitting.
        airStrikeHitPositionIndicator.GetComponent<ParticleEmitter>().emit = false;
        for (int i = 0; i < airStrikeHitPositionIndicators.Length; i++)
        {
            airStrikeHitPositionIndicators[i] = (Transform)Instantiate(airStrikeHitPositionIndicator, Vector3.zero, airStrikeHitPositionIndicator.rotation);
        }
      
    }

    void Update ()
    {
        // All shooting and meter work stops while the level is not running or the game is paused.
        if (LevelStatics.isLevelGameOn && !PauseGame.IsPaused())
        {

            // Runs before the meter block. A touch that ends in the first Update after drawMeter
            // becomes true is therefore handled before shootSpecialWeapon is set, and goes through
            // the normal-weapon path.
            HandleShooting();

            /*         SPECIAL WEAPON STUFF         */
            if (drawMeter && LevelStatics.IsGrenades() && activeAmmunition == Ammunition.AmmunitionType.Grenade
                    || drawMeter && LevelStatics.IsBazookas() && activeAmmunition == Ammunition.AmmunitionType.Bazooka
                    || drawMeter && LevelStatics.IsAirStrikes() && activeAmmunition == Ammunition.AmmunitionType.AirStrike)
            {
                if (!shootSpecialWeapon)
                {
                    shootSpecialWeapon = true;
                }

                bool isMeterTouchPositionInShootCancelPosition = false;
                // Only a single touch that began or moved updates the meter position. Otherwise
                // the meter stays at its last position.
                if(Input.touchCount == 1)
                {
                    Touch[] touches = Input.touches;
                    if(touches[0].phase == TouchPhase.Began || touches[0].phase == TouchPhase.Moved)
                    {
                        isMeterTouchPositionInShootCancelPosition = GameSettings.IsSpecialWeaponShootCancelPosition(touches[0].position.x, touches[0].position.y);
                        // Converts pixels to viewport units for the GUITexture; x = 540 on a
                        // 1080-wide screen gives 0.5.
                        meterPositionX = touches[0].position.x / Screen.width;
                        meterPositionY = touches[0].position.y / Screen.height;
                    }
                }
                specialWeaponMeter.transform.position = new Vector3(meterPositionX, meterPositionY, 0);
                // The meter is re-enabled every frame and then hidden again if the finger is over
                // the cancel area, so it is visible only outside that area.
                if (!specialWeaponMeter.enabled)
                {
                    specialWeaponMeter.enabled = true;
                }
                if (isMeterTouchPositionInShootCancelPosition)
                {
                    specialWeaponMeter.enabled = false;
                }
                // Shrinks or grows by meterAnimationSpeed × deltaTime, keeping the texture
                // centred. At 60 fps and 250 px/s each frame moves about 4.17 px, so going from
                // 324 to 291.6 takes about 8 frames.
                if (isAnimationGoingSmaller)
                {
                    newPixelInset = specialWeaponMeter.guiTexture.pixelInset;
                    newPixelInset.height = newPixelInset.height - Time.deltaTime * meterAnimationSpeed;
                    newPixelInset.width = newPixelInset.height * meterAspectRatio;
                    newPixelInset.x = newPixelInset.width * -0.5f;
                    newPixelInset.y = newPixelInset.height * -0.5f;
                    specialWeaponMeter.guiTexture.pixelInset = newPixelInset;
                    // The bound is checked after the step, so the height can overshoot it by up to
                    // one frame's step before the direction flips.
                    if (specialWeaponMeter.guiTexture.pixelInset.height <= meterHeightMinSizeInAnimation)
                    {
                        isAnimationGoingSmaller = false;
                    }
                }
                else
                {
                    newPixelInset = specialWeaponMeter.guiTexture.pixelInset;
                    newPixelInset.height = newPixelInset.height + Time.deltaTime * meterAnimationSpeed;
                    newPixelInset.width = newPixelInset.height * meterAspectRatio;
                    newPixelInset.x = newPixelInset.width * -0.5f;
                    newPixelInset.y = newPixelInset.height * -0.5f;
                    specialWeaponMeter.guiTexture.pixelInset = newPixelInset;
                    if (specialWeaponMeter.guiTexture.pixelInset.height >= meterHeightMaxSizeInAnimation)
                    {
                        isAnimationGoingSmaller = true;
                    }
                }
            }
  
  
            /*         SHOOT YELL STUFF         */
            if (!canShootYell)
            {
                // When the countdown reaches zero it is refilled and yelling is allowed again.
                // PlayShootYell also refills it on every call.
                if (shootYellCooldownCounter <= 0f)
                {
                    shootYellCooldownCounter = shootYellCooldown;
                    canShootYell = true;
                }
                else
                {
                    shootYellCooldownCounter = shootYellCooldownCounter - Time.deltaTime;
                }
            }
        }
        else if (specialWeaponMeter.enabled)
        {
            ResetMeterValues();
        }
    }

    /******************************************************
    * Submit an achievement if player used all three special 
    * weapons on the same level (not when the next mission 
    * is a zombie mission)
    *******************************************************/
    private void HandleAllSpecialWeaponsShotAtThisLevel()
    {
        // Returns early, so the achievement is never submitted when the next mission is a zombie
        // mission.
        if (MenuProperties.nextMissionIsZombie) { return; }
        if (grenadeUsedAtThisLevel && bazookaUsedAtThisLevel && airstrikeUsedAtThisLevel)
        {
            // Submitted on each later special-weapon shot as well, since nothing in this class
            // clears the three flags.
            AchievementAgent.SubmitAchievement(AchievementAgent.AchievementType.DIVERSE_TACTICS);
        }
    }

    /// <summary>
    /// Cycles Grenade → Bazooka → AirStrike → Grenade and skips types LevelStatics reports as
    /// unavailable. Example: with bazookas unavailable, Grenade moves to AirStrike. If no other
    /// type is available the selection and label stay unchanged. From None, the first available
    /// type in grenade, bazooka, air strike order is picked.
    /// </summary>
    public void ChangeActiveAmmunition()
    {
        switch(activeAmmunition)
        {
            case Ammunition.AmmunitionType.Grenade: 
                if (LevelStatics.IsBazookas())
                {
                    activeAmmunition = Ammunition.AmmunitionType.Bazooka;
                    activeAmmunitionString = bazookaString + "(" + LevelStatics.GetBazookaCount() + ")";
                }
                else if (LevelStatics.IsAirStrikes())
                {
                    activeAmmunition = Ammunition.AmmunitionType.AirStrike;
                    activeAmmunitionString = airStrikeString + "(" + LevelStatics.GetAirStrikeCount() + ")";
                }
                break;
            case Ammunition.AmmunitionType.Bazooka:
                if (LevelStatics.IsAirStrikes())
                {
                    activeAmmunition = Ammunition.AmmunitionType.AirStrike;
                    activeAmmunitionString = airStrikeString + "(" + LevelStatics.GetAirStrikeCount() + ")";
                }
                else if (LevelStatics.IsGrenades())
                {
                    activeAmmunition = Ammunition.AmmunitionType.Grenade;
                    activeAmmunitionString = grenadeString + "(" + LevelStatics.GetGrendeCount() + ")";
                }
                break;
            case Ammunition.AmmunitionType.AirStrike:
                if (LevelStatics.IsGrenades())
                {
                    activeAmmunition = Ammunition.AmmunitionType.Grenade;
                    activeAmmunitionString = grenadeString + "(" + LevelStatics.GetGrendeCount() + ")";
                }
                else if (LevelStatics.IsBazookas())
                {
                    activeAmmunition = Ammunition.AmmunitionType.Bazooka;
                    activeAmmunitionString = bazookaString + "(" + LevelStatics.GetBazookaCount() + ")";
                }
                break;
            default:
                if (LevelStatics.IsGrenades())
                {
                    activeAmmunition = Ammunition.AmmunitionType.Grenade;
                    activeAmmunitionString = grenadeString + "(" + LevelStatics.GetGrendeCount() + ")";
                }
                else if (LevelStatics.IsBazookas())
                {
                    activeAmmunition = Ammunition.AmmunitionType.Bazooka;
                    activeAmmunitionString = bazookaString + "(" + LevelStatics.GetBazookaCount() + ")";
                }
                else if (LevelStatics.IsAirStrikes())
                {
                    activeAmmunition = Ammunition.AmmunitionType.AirStrike;
                    activeAmmunitionString = airStrikeString + "(" + LevelStatics.GetAirStrikeCount() + ")";
                }
                break;
        }
    }

    /// <summary>
    /// Ends the special-weapon state, hides the meter and lets the squad move again; called after
    /// every touch release and while paused.
    /// </summary>
    private void ResetMeterValues()
    {
        shootSpecialWeapon = false;
        drawMeter = false;
        specialWeaponMeter.enabled = false;
        if (soldierMoveScript != null)
        {
            soldierMoveScript.allowMove = true;
        }
    } 

    /******************************************************
    * Check if player has tapped on the screen and shoot at 
    * the chosen position accordingly
    *******************************************************/
    private void HandleShooting()
    {
        // Multi-touch is ignored completely; only a lone finger can shoot.
        if (Input.touchCount == 1)
        {
            Touch[] touches = Input.touches;
            if (touches[0].phase == TouchPhase.Ended)
            {
                // A release in the cancel area does not fire the special weapon. It falls to the
                // next check and can still fire a normal shot if that position is allowable.
                if (shootSpecialWeapon && !GameSettings.IsSpecialWeaponShootCancelPosition(touches[0].position.x, touches[0].position.y))
                {
                    RaycastHit hit;
                    hit = new RaycastHit();
                    Ray ray = Camera.main.ScreenPointToRay(touches[0].position);
                    // The special-weapon ray has no layer mask, so any collider within
                    // clickHitAccuracy can be the aim point.
                    if (Physics.Raycast(ray, out hit, GameSettings.clickHitAccuracy))
                    {
                        ShootSpecialWeapon(hit);

                    }
                }
                else if (GameSettings.IsAllowableTouchPosition(touches[0].position.x, touches[0].position.y))
                {
                    RaycastHit hit;
                    hit = new RaycastHit();
                    Ray ray = Camera.main.ScreenPointToRay(touches[0].position);

                    // shoot only to certain layers
                    int layerMask = 1 << LayerMask.NameToLayer("RaycastColliders")
                        | 1 << LayerMask.NameToLayer("Destructible Buildings")
                        | 1 << LayerMask.NameToLayer("Soldiers");

                    if (Physics.Raycast(ray, out hit, GameSettings.clickHitAccuracy, layerMask))
                    {
                        ShootNormalWeapon(hit);
                    }
                }
                // Runs on every release whether or not anything was hit, which clears the meter
                // and re-enables movement.
                ResetMeterValues();
            }
        }
    }
    /******************************************************
    * Tell nearby enemies that there has been gunshot
    *******************************************************/
    IEnumerator WaitToTellEnemyWeaponShot(float seconds, Transform shooter)
    {
        yield return new WaitForSeconds(seconds);
        // The shooter may have been destroyed during the wait; Unity's null check then skips the
        // alert.
        if (shooter != null)
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
            for (int i = 0; i < enemies.Length; i++)
            {
                CharacterEnemy characterScript = enemies[i].GetComponent<CharacterEnemy>();
                // Only enemies that are alive, unwounded, not shooting, not already seeing an
                // enemy and within observeLongRadius of the shooter are notified.
                if (characterScript != null && !characterScript.isDead && 
                    !characterScript.isWounded && 
                    !characterScript.isShooting && 
                    !characterScript.GetSeesEnemy() &&
                    Vector3.Distance(shooter.position, enemies[i].transform.position) < characterScript.observeLongRadius)
                {
                    characterScript.ShotNotification(shooter);
                }
            }
        }
    }

    /// <summary>
    /// Triggers every Civilian-tagged character whose observeRadius contains the shooter.
    /// </summary>
    private void TellCivilianSpecialWeaponShot(Transform shooter)
    {
        GameObject[] charactersCivilian = GameObject.FindGameObjectsWithTag("Civilian");
        for (int i = 0; i < charactersCivilian.Length; i++)
        {
            CharacterCivilian civilianScript = charactersCivilian[i].GetComponent<CharacterCivilian>();
            if (civilianScript != null && Vector3.Distance(shooter.position, charactersCivilian[i].transform.position) < civilianScript.observeRadius)
            {
                civilianScript.TriggerCharacter();
            }
        }
    }

    /******************************************************
    * Do the special weapon shooting action, based on 
    * the active special weapon and hit raycast
    *******************************************************/
    private void ShootSpecialWeapon(RaycastHit hit)
    {
        // The first object tagged Soldier acts as the thrower or firer for every special weapon;
        // if none exist nothing is fired.
        GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
        if (soldiers.Length > 0)
        {
            CharacterSoldier soldierScript = soldiers[0].GetComponent<CharacterSoldier>();
            if(soldierScript != null)
            {
                // A weapon fires only if the matching LevelStatics.Use call returns true. The
                // label is then rebuilt from the count LevelStatics reports afterwards.
                if(activeAmmunition == Ammunition.AmmunitionType.Grenade && LevelStatics.UseGrenade())
                {
                    Vector3 g_dest = hit.point;
                    //  If hit vegetation throw grenade to vegetation location
                    if (hit.transform.gameObject.layer == LayerMask.NameToLayer("Vegetation"))
                    {
                        g_dest = hit.transform.position;
                    }
                    soldierScript.ThrowGrenade(soldiers[0].transform.position, soldiers[0].transform, g_dest, 1f);
                    activeAmmunitionString = grenadeString + "(" + LevelStatics.GetGrendeCount() + ")";
                    grenadeUsedAtThisLevel = true;
                    HandleAllSpecialWeaponsShotAtThisLevel();
                    soldierMoveScript.DoNotTakeNextTouch();
                }
                else if (activeAmmunition == Ammunition.AmmunitionType.Bazooka && LevelStatics.UseBazooka())
                {
                    Vector3 b_dest = hit.point;
                    //  If hit destructible or non destructible target, shoot bazooka to target location
                    if (hit.transform.tag == "Enemy" || hit.transform.tag == "Eliminate" ||
                        hit.transform.tag == "Civilian" || hit.transform.tag == "ExplosiveBarrel" ||
						hit.transform.tag == "Mine" || hit.transform.tag == "Animal")
                    {
                        b_dest = hit.transform.position;
                    }

                    //  If hit bazooka shootouts collider, shoot bazooka to target location
                    else if (hit.transform.tag == "EnemyCollider" || hit.transform.tag == "ExplosiveBarrelTouchCollider" || 
                        hit.transform.tag == "AnimalCollider")
                    {
                        // Shootout colliders point the bazooka at their parent's origin; without a
                        // parent, the hit point is kept.
                        if (hit.transform.parent != null)
                        {
                            b_dest = hit.transform.parent.position;
                        }
                    }
					
                    soldierScript.FireBazooka(soldiers[0].transform, soldiers[0].transform, b_dest, 1f);
                    activeAmmunitionString = bazookaString + "(" + LevelStatics.GetBazookaCount() + ")";
                    bazookaUsedAtThisLevel = true;
                    HandleAllSpecialWeaponsShotAtThisLevel();
                    soldierMoveScript.DoNotTakeNextTouch();
                }
                else if (activeAmmunition == Ammunition.AmmunitionType.AirStrike && LevelStatics.UseAirStrike())
                {
                    // The air strike always uses the raw hit point; CallAirStrike then finds the
                    // ground below it.
                    CallAirStrike(hit.point, soldiers[0].transform);
                    activeAmmunitionString = airStrikeString + "(" + LevelStatics.GetAirStrikeCount() + ")";
                    airstrikeUsedAtThisLevel = true;
                    HandleAllSpecialWeaponsShotAtThisLevel();
                    soldierMoveScript.DoNotTakeNextTouch();
                }
            }     
        }
    }

    /******************************************************
    * Do the normal weapon shooting action, based on 
    * the hit raycast
    *******************************************************/
    private void ShootNormalWeapon(RaycastHit hit)
    {
        // Four cases: enemy colliders, whose parent carries CharacterBase; colliders whose parent
        // carries Health; objects carrying Health themselves; and soldiers, which only show health
        // bars.
        if (hit.collider.tag == "EnemyCollider")
        {
            CharacterBase c_b = hit.collider.transform.parent.GetComponent<CharacterBase>();
            if (c_b != null)
            {
                // Proceeds for a target that is still alive, or one that is wounded.
                if (!c_b.isDead || c_b.isWounded)
                {
                    bool calibrateRound = false;
                    // Starts a calibration round on the first shot or when more than 1 second has
                    // passed since the last one. Example: taps at 0, 0.5, 1.0 and 1.5 s calibrate
                    // at 0 and 1.5 only, because 1.0 − 0 is not greater than 1.
                    if (lastNormalWeaponShootingTime == -1f || Time.time - lastNormalWeaponShootingTime > normalWeaponShootingTouchCooldown)
                    {
                        lastNormalWeaponShootingTime = Time.time;
                        calibrateRound = true;
                    }

                    /* Get soldiers and the "random soldier" */
                    GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
                    // One soldier, chosen by Functions.GetRandomIndexFromArray, keeps its cooldown
                    // while the others are randomised below.
                    int randomSoldierIndex = Functions.GetRandomIndexFromArray(soldiers.Length);

                    for (int i = 0; i < soldiers.Length; i++)
                    {
                        /* Get soldier script and tell it to shot */
                        CharacterSoldier c_s = soldiers[i].GetComponent<CharacterSoldier>();
                        if (c_s != null)
                        {
                            c_s.SetShootingTarget(hit.collider.transform.parent);

                            // upgrade weapon to hit wounded on first shootout
                            if(c_b.isWounded)
                            {
                                c_s.canHitWounded = true;
                                Destroy(hit.collider.transform.parent.collider);
                                hit.collider.transform.parent.Find("root_bone/pelvis_bone/WoundedHitCollider").collider.enabled = true;
                            }

                            c_s.isShooting = true;
                            c_s.SetShootCount(c_s.maxShootCount);

                            // On a calibration round every soldier's counter is zeroed first. All
                            // but the chosen soldier then get a random counter in
                            // 0..shootingCooldown. Example with three soldiers and index 1:
                            // soldier 1 fires at once, and soldiers 0 and 2 wait random times.
                            if (calibrateRound)
                            {
                                c_s.SetShootingCooldownCounter(0f);
                            }
                            if (i != randomSoldierIndex)
                            {
                                c_s.SetShootingCooldownCounter(Random.Range(0f, c_s.shootingCooldown));
                            }
                            c_s.ShowHealthBar();
                            StartCoroutine(WaitToTellEnemyWeaponShot(waitTimeToTellWeaponShot, soldiers[i].transform));
                        }
                    }

                    Blink blink = hit.collider.transform.parent.GetComponent<Blink>();
                    if (blink != null)
                    {
                        blink.HitBlink();
                    }
                    soldierMoveScript.DoNotTakeNextTouch();

                    // Hides the previous target's indicator only when the target changed, then
                    // shows the new one. Re-tapping the same target keeps its indicator shown.
                    if (lastNormalWeaponTarget != null && lastNormalWeaponTarget != hit.collider.transform.parent.gameObject)
                    {
                        lastNormalWeaponTarget.GetComponent<AttackIndicator>().Hide();
                    }
                    lastNormalWeaponTarget = hit.collider.transform.parent.gameObject;
                    hit.collider.transform.parent.gameObject.GetComponent<AttackIndicator>().Show();
                    PlayShootYell();
                }
            }
        }
        else if (hit.collider.tag == "AnimalCollider" || hit.collider.tag == "ExplosiveBarrelTouchCollider" ||
            hit.collider.tag == "DestructibleFence" || hit.collider.tag == "WeaponCollider" || hit.collider.tag == "TargetBoardCollider")
        {
            // Same flow as for enemies, but shooting requires a Health with hitPoints above zero
            // on the collider's parent.
            Health health = hit.collider.transform.parent.GetComponent<Health>();
            if (health != null && health.hitPoints > 0f)
            {
                bool calibrateRound = false;
                if (lastNormalWeaponShootingTime == -1f || Time.time - lastNormalWeaponShootingTime > normalWeaponShootingTouchCooldown)
                {
                    lastNormalWeaponShootingTime = Time.time;
                    calibrateRound = true;
                }

                /* Get soldiers and the "random soldier" */
                GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
                int randomSoldierIndex = Functions.GetRandomIndexFromArray(soldiers.Length);
                for (int i = 0; i < soldiers.Length; i++)
                {
                    CharacterSoldier c_s = soldiers[i].GetComponent<CharacterSoldier>();
                    if (c_s != null)
                    {
                        c_s.SetShootingTarget(hit.collider.transform.parent);
                        c_s.isShooting = true;
                        c_s.SetShootCount(c_s.maxShootCount);

                        if (calibrateRound)
                        {
                            c_s.SetShootingCooldownCounter(0f);
                        }
                        if (i != randomSoldierIndex)
                        {
                            c_s.SetShootingCooldownCounter(Random.Range(0f, c_s.shootingCooldown));
                        }
                        c_s.ShowHealthBar();
                        StartCoroutine(WaitToTellEnemyWeaponShot(waitTimeToTellWeaponShot, soldiers[i].transform));
                    }
                }

                Blink blink = hit.collider.transform.parent.GetComponent<Blink>();
                if (blink != null)
                {
                    blink.HitBlink();
                }
                soldierMoveScript.DoNotTakeNextTouch();

                if (lastNormalWeaponTarget != null && lastNormalWeaponTarget != hit.collider.transform.parent.gameObject)
                {
                    lastNormalWeaponTarget.GetComponent<AttackIndicator>().Hide();
                }
                lastNormalWeaponTarget = hit.collider.transform.parent.gameObject;
                hit.collider.transform.parent.gameObject.GetComponent<AttackIndicator>().Show();
                PlayShootYell();
            }
        }
        else if (hit.collider.tag == "EnemyDestructibleBuilding" || hit.collider.tag == "Tank" || 
            hit.collider.tag == "Technical" || hit.collider.tag == "Destroy")
        {
            // Here Health, Blink and AttackIndicator are read from the hit object itself, and the
            // soldiers target the collider's own transform.
            Health health = hit.collider.transform.GetComponent<Health>();
            if (health != null && health.hitPoints > 0f)
            {
                bool calibrateRound = false;
                if (lastNormalWeaponShootingTime == -1f || Time.time - lastNormalWeaponShootingTime > normalWeaponShootingTouchCooldown)
                {
                    lastNormalWeaponShootingTime = Time.time;
                    calibrateRound = true;
                }

                /* Get soldiers and the "random soldier" */
                GameObject[] soldiers = GameObject.FindGameObjectsWithTag("Soldier");
                int randomSoldierIndex = Functions.GetRandomIndexFromArray(soldiers.Length);

                for (int i = 0; i < soldiers.Length; i++)
                {
                    CharacterSoldier c_s = soldiers[i].GetComponent<CharacterSoldier>();
                    if (c_s != null)
                    {
                        c_s.SetShootingTarget(hit.collider.transform);
                        c_s.isShooting = true;
                        c_s.SetShootCount(c_s.maxShootCount);

                        if (calibrateRound)
                        {
                            c_s.SetShootingCooldownCounter(0f);
                        }
                        if (i != randomSoldierIndex)
                        {
                            c_s.SetShootingCooldownCounter(Random.Range(0f, c_s.shootingCooldown));
                        }
                        c_s.ShowHealthBar();
                        StartCoroutine(WaitToTellEnemyWeaponShot(waitTimeToTellWeaponShot, soldiers[i].transform));
                    }
                }

                Blink blink = hit.collider.transform.GetComponent<Blink>();
                if (blink != null)
                {
                    blink.HitBlink();
                }
                soldierMoveScript.DoNotTakeNextTouch();

                if (lastNormalWeaponTarget != null && lastNormalWeaponTarget != hit.collider.gameObject)
                {
                    lastNormalWeaponTarget.GetComponent<AttackIndicator>().Hide();
                }
                lastNormalWeaponTarget = hit.collider.gameObject;
                hit.collider.gameObject.GetComponent<AttackIndicator>().Show();
                PlayShootYell();
            }
        }
        else if (hit.collider.tag == "Soldier")
        {
            GameObject[] soldiers = GameObject.FindGameObjectsWithTag ("Soldier");
			for (int i = 0; i < soldiers.Length; i++) 
			{
		        //show this soldier's health bar
		        CharacterSoldier s = soldiers[i].GetComponent<CharacterSoldier>();
		        if(s != null)
		        {
		            s.ShowHealthBar();
		            soldierMoveScript.DoNotTakeNextTouch();
		        }
			}
        }
    }

    /// <summary>
    /// Only the first call before a reset has an effect. It blocks squad movement and places the
    /// meter at the last stored touch position.
    /// </summary>
    public void StartMeterDrawing()
    {
        if(!drawMeter)
        {
            if (soldierMoveScript != null)
            {
                soldierMoveScript.allowMove = false;
            }
            drawMeter = true;
            Vector3 temp = Vector3.zero;
            temp.x = meterPositionX;
            temp.y = meterPositionY;
            specialWeaponMeter.transform.position = temp;
        }
    }

    private void PlayShootYell()
    {
            // Refilled on every call, even when no yell plays, so steady shooting keeps the
            // cooldown running. Example: with a 2 s cooldown and a shot every second, canShootYell
            // stays false and yells come only from the 30% chance.
            shootYellCooldownCounter = shootYellCooldown;
            // A yell already playing is never cut off or restarted.
            if (shootYell != null && !shootYell.audio.isPlaying)
            {
                if (canShootYell || Random.value < possibilityToShootYellInCooldown)
                {
                    canShootYell = false;
                    if (shootYell != null)
                    {
                        if (shootYellAudioClips != null && shootYellAudioClips.Length > 0)
                        {
                            // A random clip is swapped in before each yell; without clips,
                            // whatever clip the instance already has is played.
                            int index = Functions.GetRandomIndexFromArray(shootYellAudioClips.Length);
                            shootYell.audio.clip = shootYellAudioClips[index];
                        }
                        shootYell.audio.Play();
                    }
                }
            }
    }


    /******************************************************
    * AIR STRIKE STUFF
    *******************************************************/
    private void CallAirStrike(Vector3 targetPosition, Transform shooter)
    {
        // Casts down from 3 units above the target for up to 100 units on the Ground layer. If
        // this misses, no strike is launched and airStrikeNumber does not change.
        int layerMask = 1 << LayerMask.NameToLayer("Ground");
        Vector3 raycastOrigin = targetPosition + new Vector3(0, 3, 0);
        RaycastHit hit;
        if (Physics.Raycast(raycastOrigin, -Vector3.up, out hit, 100, layerMask))
        {
            float distanceFromCenter;
			// Spreads the five indicators around the hit point. Each step turns by 2π/7 ≈ 0.898
			// rad plus up to 0.35 rad, from a random start of up to 0.7 rad. Distances are random
			// between 0 and randomDistanceFromCenter.
			float startingAngle = Random.Range(0, 0.7f);
            airStrikeNumber++;
            for (int i = 0; i < airStrikeHitPositionIndicators.Length; i++)
            {
                distanceFromCenter = Random.value * randomDistanceFromCenter;
				startingAngle += 2.0f * Mathf.PI / (airStrikeHitPositionIndicators.Length + 2) + Random.Range(0, 0.35f);
                // Sin and cos place the point on the horizontal XZ plane, and the Y offset lifts
                // it to indicator height.
                airStrikeHitPositionIndicators[i].position = hit.point + new Vector3(Mathf.Sin(startingAngle) * distanceFromCenter,
                    airStrikeHitPositionIndicatorPositionY, Mathf.Cos(startingAngle) * distanceFromCenter);

                int raycastLayerMask = 1 << LayerMask.NameToLayer("Ground");
                // Re-snaps each indicator to the ground below it with a ray from 60 units up,
                // reaching 200 units. If that ray misses, the first, unsnapped position is kept.
                Vector3 raycastStart = airStrikeHitPositionIndicators[i].position + new Vector3(0, 60, 0);
                if (Physics.Raycast(raycastStart, -Vector3.up, out airStrikeRayHit, 200, raycastLayerMask))
                {
                    airStrikeHitPositionIndicators[i].position = airStrikeRayHit.point + new Vector3(0, airStrikeHitPositionIndicatorPositionY, 0);
                }

                airStrikeHitPositionIndicators[i].GetComponent<ParticleEmitter>().emit = true;

                Transform ammo = (Transform)Instantiate(airStrikeAmmoPrefab, Vector3.zero, airStrikeAmmoPrefab.rotation);
                // Each round spawns 125 units along world X and 165 up from its indicator, then
                // turns to face it.
                ammo.position = airStrikeHitPositionIndicators[i].position + Vector3.right * 125 + Vector3.up * 165;
                ammo.LookAt(airStrikeHitPositionIndicators[i]);
                ammo.GetComponent<AreaDamage>().SetShooter(shooter);
                // Random launch delay of 0 to 1.5 s, so the indicator shutoff falls between 2.5
                // and 4.0 s after the call with the default lifetime.
                float delay = Random.value * 1.5f;
                StartCoroutine(WaitToSetForce(delay, ammo));
                // Passes the current strike number so the shutoff can tell whether a newer strike
                // has reused this indicator.
                StartCoroutine(WaitToSetHitPositionIndicatorOff(airStrikeHitPositionIndicatorLifeTime + delay, airStrikeHitPositionIndicators[i], airStrikeNumber));
            }
            if (airStrikeLaunchAudioClips != null && airStrikeLaunchAudioClips.Length > 0)
            {
                int index = Functions.GetRandomIndexFromArray(airStrikeLaunchAudioClips.Length);
                // The launch sound plays at the world origin, not at the strike.
                AudioSource.PlayClipAtPoint(airStrikeLaunchAudioClips[index], Vector3.zero);
            }
        }
    }

    /// <summary>
    /// Sends every pooled indicator to the world origin; emission is left as it is.
    /// </summary>
    public void MoveAirStrikeHitPositionIndicatorsQuicklyAway()
    {
        if (airStrikeHitPositionIndicators != null && airStrikeHitPositionIndicators.Length > 0)
        {
            for (int i = 0; i < airStrikeHitPositionIndicators.Length; i++)
            {
                airStrikeHitPositionIndicators[i].position = Vector3.zero;
            }
        }
    }

    IEnumerator WaitToSetHitPositionIndicatorOff(float seconds, Transform indicator, int strike)
    {
        yield return new WaitForSeconds(seconds);
        // Skips the shutoff if another strike has started since. Example: strike 1 at 0 s and
        // strike 2 at 1 s; strike 1's shutoffs at 2.5 to 4 s see airStrikeNumber 2 and leave the
        // indicators on for strike 2's own shutoffs.
        if (strike == airStrikeNumber)
        {
            indicator.GetComponent<ParticleEmitter>().emit = false;
        }
    }

    IEnumerator WaitToSetForce(float seconds, Transform ammo)
    {
        yield return new WaitForSeconds(seconds);
        // After the random delay the round is pushed with a fixed force, and its flight audio is
        // scheduled airStrikeAudioDelay seconds later.
        ammo.rigidbody.AddRelativeForce(ammo.TransformDirection(Vector3.right * 3000));
        StartCoroutine(WaitToPlayAudio(airStrikeAudioDelay, ammo));
    }

    IEnumerator WaitToPlayAudio(float seconds, Transform ammo)
    {
        yield return new WaitForSeconds(seconds);
        // The round may have been destroyed before its audio is due; Unity's null check then skips
        // playing it.
        if (ammo != null)
        {
            ammo.audio.Play();
        }
    }

}
