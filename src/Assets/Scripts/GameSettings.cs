/*
 * Holds game-wide tuning values as static fields. These cover enemy difficulty factors, timings,
 * point and XP rewards per event, z depths for HUD layers, training bonuses and purchase amounts.
 * The lookup methods turn an event type into its reward, doubling it when PlayerPurchasedStuff
 * reports the matching factor bought; command point penalties stay undoubled. SetTrainingValues
 * copies one of the TrainingUpgradeValues presets into the training fields. Setters register the
 * touch zones for the special weapon, map and HQ buttons, and IsAllowableTouchPosition then checks
 * points against them.
 */
using UnityEngine;

public static class GameSettings
{
	public enum GameMode
	{
		Mission,
		SingleTesting
	}
	
	public enum EnemyTypes
	{
		Charge,
		Stand,
		Suicide,
		Sniper,
		Elite,
		Grenadier,
		Tank,
		Technical
	}
	
	
	//Enemy's bullet hits giving small force to player if this is higher players can not aim correctly, if its low force the player can not get far affected
	public static float enemyBulletHitForce = 6;
	/// <summary>
	/// Copied from enemyBulletHitForce once, when the class initializes. Later changes to
	/// enemyBulletHitForce don't carry over.
	/// </summary>
	public static float enemyBulletHitForceValueForStarsRelatedHPToSoldier = enemyBulletHitForce;
	
	//Desired max shooting count, it is for not letting AI shoot forever :)
	public static int enemyMaxShootCountEasy = -1; 	// -1 means they will shoot forever but the other setting below would effect.
	public static int enemyMaxShootCountHard = 1;
															
	//Enemies bullets are little bit slower than the player's bullets, but it is OK :)
	public static float enemyShootingBulletSpeedFactorEasy = 0.9f;
	/// <summary>
	/// The hard factor is 1.1 / 0.9, about 22% above the easy one.
	/// </summary>
	public static float enemyShootingBulletSpeedFactorHard = 1.1f;
	
	//this reduces the cooldown between rounds
	public static float enemyShootingRoundCooldownFactorHard = 0.4f;
	
	//this reduces the hit after flying time of bullets. The faster bullets the more precise.
	public static float enemyShootingDestroyBulletFactorHard = 1.25f;
	
	//Increase enemies maximum shooting distance
	public static float enemyMaxShootingDistanceFactorHard = 1.25f;
	
	//Searching speed of A* enemy
	public static float enemyAstarSpeedFactorHard = 1.5f;
	
	//Bullets hit force while hitting buildings are important to break some things
	public static float bulletBuildingHitForceFactor = 1f;
	public static float bulletVehicleHitForceFactor = 1f;
	
	public static float destroyTimeAfterDeathWaitMedi = 8;
	
	//We have 32 faces, in a fair request we are using second face :)
	public static int faceIdMax = 31;
	public static int faceIdCurrent = 1;
	
	//this time is from character is destroyed time
	public static float bloodDecalTimeFromDestroyCharacterTime = 0.12f;
	
	public static float deathBlinkDurationTimeSoldierFactor = 0.75f;
	public static float deathBlinkDurationTimeWoundedFactor = 0.65f;
	public static float deathBlinkDurationFactor = 0.45f;
	
	public static float woundedDeadTime = 10f;
	public static float woundedStopAudioAndEffectTimeFactor = 0.5f;
	
	public static float clickHitAccuracy = 10000;
	
	//people can choose the way of controll in the game
	public static bool isJoystick = true;
	
	/// <summary>
	/// Evaluated once from the screen size when the class is first used. On a 960-pixel-wide screen
	/// this is 94 / 960 ≈ 0.098. A later resolution change does not update it.
	/// </summary>
	public static float cornerButtonWidthFactor = 94f / Screen.width;
	public static float cornerButtonHeightFactor = 95f / Screen.height;
	
	public static float cameraShakeTime = 0.75f;
	public static float cameraShakeX = 2f;
	public static float cameraShakeY = 2f;
	public static float cameraShakeZ = 0f;
	
	/// <summary>
	/// These penalties are negative, so GetCommandPointsValue never doubles them.
	/// </summary>
	public static int civilianCommandPoints = -250;
	public static int soldierCommandPoints = -300;
	public static int civilianBuildingsCommandPoints = -500;
	public static int animalCommandPoints = -50;
	public static int hostageCommandPoints = -500;
	/// <summary>
	/// Positive rewards double when cp2 is bought; for example, levelEndCommandPoints 8000 becomes
	/// 16000.
	/// </summary>
	public static int enemyRookieCommandPoints = 200;
	public static int enemyCommandPoints = 400;
	public static int specialEnemyCommandPoints = 600;
	public static int enemyGeneralCommandPoints = 1500;
	public static int enemySuiciedCommandPoints = 750;
	public static int enemySniperCommandPoints = 1000;
	public static int enemyJuggernautCommandPoints = 1200;
	public static int enemyLightVehicleCommandPoints = 1500;
	public static int enemyHeavyVehicleCommandPoints = 2000;
	public static int enemyBarrackCommandPoints = 1000;
	public static int enemyTowerCommandPoints = 1200;
	public static int enemyBunkerCommandPoints = 2000;
	public static int enemyRadioTowerCommandPoints = 750;
	public static int enemyMissilesCommandPoints = 1200;
	public static int intelligenceCommandPoints = 2500;
	public static int smallDogTagsIntelligenceCommandPoints = 250;
	public static int levelEndCommandPoints = 8000;
	public static int cardCommandPoints = 500;
	public static int wmdCommandPoints = 5000;
	public static int snowmanCommandPoints = 5000;
	public static int dropIntelligenceCommandPoints = 500;
	public static int bootCampCommandPoints = 25000;
	public static int difficultyBonusEasyCommandPoints = 1000;
	public static int difficultyBonusMediumCommandPoints = 2000;
	public static int difficultyBonusHardCommandPoints = 3000;
	
	/// <summary>
	/// Returned unchanged by GetZombiePointsValue; no purchase multiplier applies here.
	/// </summary>
	public static int zombiePointsChicken = 250;
	public static int zombiePointsNormal = 500;
	public static int zombiePointsVomit = 2500;
	public static int zombiePointsExplosive = 2500;
	public static int zombiePointsGiant = 7500;
	
	/// <summary>
	/// Every XP value here doubles in GetXPValue when xp2 is bought.
	/// </summary>
	public static int enemyRookieXP = 50;
	public static int enemyXP = 100;
	public static int specialEnemyXP = 150;
	public static int enemyGeneralXP = 200;
	public static int enemySuicideXP = 150;
	public static int enemySniperXP = 200;
	public static int enemyJuggernautXP = 250;
	public static int barrackXP = 250;
	public static int towerXP = 350;
	public static int bunkerXP = 500;
	public static int radioTowerXP = 500;
	public static int missilesXP = 500;
	public static int enemyLightVehicleXP = 300;
	public static int enemyHeavyVehicleXP = 500;
	public static int levelEndXP = 2000;
	
	public static float notificationMissionStartVisibleTime = 6f;
	public static float notificationMissionFailOrSuccessTime = 1f;
	public static float notificationGoToExtractionTime = 2f;
	public static float notificationJournalistsKilledTime = 3f;
	public static float notificationHostagesKilledTime = 3f;
	public static float notificationObjectiveMetTime = 2.5f;
	public static float notificationCommandPointsVisibleTime = 0.55f;
	public static float notificationCollectableVisibleTime = 1f;
	public static float notificationCommandPointsWithExtraTextVisibleFactor = 1.8f;
	public static float notificationLifeTimeVisibleTime = 0.6f;
	public static float notificationSlideLeftToRightDelayTime = 0.8f;
	
	public static float hpFromDrops = 0.5f;
	public static float hpFromMedic = 0.2f;
	public static float hpFromPack = 1f;
	
	public static string terrainName = "Terrain";
	public static float characterGroundDistanceY = 0.15f;
	
	public static float waitTimeForSoldierSpawnToLevel = 7;
	
	public static Color blinkColor = new Color(2, 0.4f, 0.4f, 0.3f);
	
	public static string language = "en";
	
	public static float upgradeMagazine = -0.25f;
	public static float upgradeScope = 0.25f;
	public static float upgradeHeavyBarrel = 0.25f;
	/// <summary>
	/// Computed at class initialization: 6 for light armor and 12 for heavy armor with the current
	/// enemyBulletHitForce.
	/// </summary>
	public static float upgradeLightArmor = enemyBulletHitForce;
	public static float upgradeHeavyArmor = enemyBulletHitForce*2f;
	
	/// <summary>
	/// The active training bonuses. They stay zero until SetTrainingValues copies a preset in.
	/// </summary>
	public static float trainingHitPoints = 0f;
	public static float trainingShootingHitDamage = 0f;
	public static float trainingShootingRange = 0f;
	public static float trainingRateOfFire = 0f;
	public static float trainingItemDropRate = 0f;
	
	/// <summary>
	/// Argument order is hitPoints, shootingHitDamage, shootingRange, rateOfFire, itemDropRate. For
	/// example, the Delta Force preset gives +0.2 hit points and -0.15 item drop rate. Every preset
	/// after the default has a negative rate of fire.
	/// </summary>
	public static TrainingUpgradeValues trainingDefaultValues = new TrainingUpgradeValues(0f, 0f, 0f, 0f, 0f);
	public static TrainingUpgradeValues trainingBootCampValues = new TrainingUpgradeValues(0.05f, 0f, 0f, -0.05f, 0f);
	public static TrainingUpgradeValues trainingInfantryValues = new TrainingUpgradeValues(0.05f, 0f, 0.05f, -0.05f, -0.05f);
	public static TrainingUpgradeValues trainingMarineValues = new TrainingUpgradeValues(0.1f, 0.05f, 0.05f, -0.05f, -0.05f);
	public static TrainingUpgradeValues trainingAirborneValues = new TrainingUpgradeValues(0.1f, 0.05f, 0.1f, -0.1f, -0.05f);
	public static TrainingUpgradeValues trainingRangerValues = new TrainingUpgradeValues(0.1f, 0.1f, 0.1f, -0.1f, -0.1f);
	public static TrainingUpgradeValues trainingSpecOpsValues = new TrainingUpgradeValues(0.15f, 0.1f, 0.1f, -0.15f, -0.15f);
	public static TrainingUpgradeValues trainingDeltaForceValues = new TrainingUpgradeValues(0.2f, 0.2f, 0.2f, -0.2f, -0.15f);
	/// <summary>
	/// Copies each of the five preset values into its matching static field. The struct arrives by
	/// value, so later edits to a preset field don't change the active values.
	/// </summary>
	public static void SetTrainingValues(TrainingUpgradeValues trainingValues)
	{
		trainingHitPoints = trainingValues.hitPoints;
		trainingShootingHitDamage = trainingValues.shootingHitDamage;
		trainingShootingRange = trainingValues.shootingRange;
		trainingRateOfFire = trainingValues.rateOfFire;
		trainingItemDropRate = trainingValues.itemDropRate;
	}
	/// <summary>
	/// A value type that groups the five training modifiers in the constructor's argument order.
	/// </summary>
	public struct TrainingUpgradeValues
	{
		public float hitPoints;
		public float shootingHitDamage;
		public float shootingRange;
		public float rateOfFire;
		public float itemDropRate;
		
		public TrainingUpgradeValues(float hitPoints, float shootingHitDamage, float shootingRange, float rateOfFire, float itemDropRate)
		{
			this.hitPoints = hitPoints;
			this.shootingHitDamage = shootingHitDamage;
			this.shootingRange = shootingRange;
			this.rateOfFire = rateOfFire;
			this.itemDropRate = itemDropRate;
		}
	}
	
	/// <summary>
	/// Maps each listed zombie type to its field. Any other value returns 0.
	/// </summary>
	public static int GetZombiePointsValue(ZombiePoints.ZombiePointsType zombiePointsType)
	{
		switch(zombiePointsType)
		{
		case ZombiePoints.ZombiePointsType.Chicken:
			return zombiePointsChicken;
		case ZombiePoints.ZombiePointsType.Normal:
			return zombiePointsNormal;
		case ZombiePoints.ZombiePointsType.Vomit:
			return zombiePointsVomit;
		case ZombiePoints.ZombiePointsType.Explosive:
			return zombiePointsExplosive;
		case ZombiePoints.ZombiePointsType.Giant:
			return zombiePointsGiant;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Doubles only non-negative rewards when cp2 is bought. With cp2, Enemy gives 400 → 800, while
	/// Civilian stays -250 and does not become -500.
	/// </summary>
	public static int GetCommandPointsValue(CommandPoints.CommandPointsType commandPointsType)
	{
		int multiplier = 1;
		if(PlayerPurchasedStuff.IsPointsFactorBought(PlayerPurchasedStuff.ItemType.cp2)
		   && GetPoints(commandPointsType) >= 0)
			multiplier = 2;
		// GetPoints runs a second time here. Both calls read the same field, so the doubled value
		// matches the one checked.
		return GetPoints(commandPointsType)*multiplier;
	}
	
	/// <summary>
	/// Unlisted types give 0, and GetCommandPointsValue then returns 0 whatever the multiplier.
	/// </summary>
	private static int GetPoints(CommandPoints.CommandPointsType commandPointsType)
	{
		switch(commandPointsType)
		{
		case CommandPoints.CommandPointsType.Civilian:
			return civilianCommandPoints;
		case CommandPoints.CommandPointsType.Soldier:
			return soldierCommandPoints;
		case CommandPoints.CommandPointsType.CivilianBuilding:
			return civilianBuildingsCommandPoints;
		case CommandPoints.CommandPointsType.Animal:
			return animalCommandPoints;
		case CommandPoints.CommandPointsType.Hostage:
			return hostageCommandPoints;
		case CommandPoints.CommandPointsType.EnemyRookie:
			return enemyRookieCommandPoints;
		case CommandPoints.CommandPointsType.Enemy:
			return enemyCommandPoints;
		case CommandPoints.CommandPointsType.SpecialEnemy:
			return specialEnemyCommandPoints;
		case CommandPoints.CommandPointsType.EnemyGeneral:
			return enemyGeneralCommandPoints;
		case CommandPoints.CommandPointsType.EnemySuicide:
			return enemySuiciedCommandPoints;
		case CommandPoints.CommandPointsType.EnemySniper:
			return enemySniperCommandPoints;
		case CommandPoints.CommandPointsType.EnemyJuggernaut:
			return enemyJuggernautCommandPoints;
		case CommandPoints.CommandPointsType.EnemyLightVehicle:
			return enemyLightVehicleCommandPoints;
		case CommandPoints.CommandPointsType.EnemyHeavyVehicle:
			return enemyHeavyVehicleCommandPoints;
		case CommandPoints.CommandPointsType.EnemyBarrack:
			return enemyBarrackCommandPoints;
		case CommandPoints.CommandPointsType.EnemyTower:
			return enemyTowerCommandPoints;
		case CommandPoints.CommandPointsType.EnemyBunker:
			return enemyBunkerCommandPoints;
		case CommandPoints.CommandPointsType.EnemyRadioTower:
			return enemyRadioTowerCommandPoints;
		case CommandPoints.CommandPointsType.EnemyMissiles:
			return enemyMissilesCommandPoints;
		case CommandPoints.CommandPointsType.Intelligence:
			return intelligenceCommandPoints;
		case CommandPoints.CommandPointsType.SmallDogTags:
			return smallDogTagsIntelligenceCommandPoints;
		case CommandPoints.CommandPointsType.LevelEnd:
			return levelEndCommandPoints;
		case CommandPoints.CommandPointsType.Card:
			return cardCommandPoints;
		case CommandPoints.CommandPointsType.WMD:
			return wmdCommandPoints;
		case CommandPoints.CommandPointsType.Snowman:
			return snowmanCommandPoints;
		case CommandPoints.CommandPointsType.DropIntelligence:
			return dropIntelligenceCommandPoints;
		case CommandPoints.CommandPointsType.BootCamp:
			return bootCampCommandPoints;
		case CommandPoints.CommandPointsType.DifficultyBonusEasy:
			return difficultyBonusEasyCommandPoints;
		case CommandPoints.CommandPointsType.DifficultyBonusMedium:
			return difficultyBonusMediumCommandPoints;
		case CommandPoints.CommandPointsType.DifficultyBonusHard:
			return difficultyBonusHardCommandPoints;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Every XP value is positive, so the xp2 doubling applies to all listed types; for example,
	/// LevelEnd goes from 2000 to 4000. Unlisted types give 0.
	/// </summary>
	public static int GetXPValue(SoldierStorage.XPType xpType)
	{
		int multiplier = 1;
		
		if(PlayerPurchasedStuff.IsPointsFactorBought(PlayerPurchasedStuff.ItemType.xp2))
			multiplier = 2;
		
		switch(xpType)
		{
		case SoldierStorage.XPType.EnemyRookie:
			return enemyRookieXP*multiplier;
		case SoldierStorage.XPType.Enemy:
			return enemyXP*multiplier;
		case SoldierStorage.XPType.SpecialEnemy:
			return specialEnemyXP*multiplier;
		case SoldierStorage.XPType.EnemyGeneral:
			return enemyGeneralXP*multiplier;
		case SoldierStorage.XPType.EnemySuicide:
			return enemySuicideXP*multiplier;
		case SoldierStorage.XPType.EnemySniper:
			return enemySniperXP*multiplier;
		case SoldierStorage.XPType.EnemyJuggernaut:
			return enemyJuggernautXP*multiplier;
		case SoldierStorage.XPType.Barrack:
			return barrackXP*multiplier;
		case SoldierStorage.XPType.Tower:
			return towerXP*multiplier;
		case SoldierStorage.XPType.Bunker:
			return bunkerXP*multiplier;
		case SoldierStorage.XPType.RadioTower:
			return radioTowerXP*multiplier;
		case SoldierStorage.XPType.Missiles:
			return missilesXP*multiplier;
		case SoldierStorage.XPType.LightVehicle:
			return enemyLightVehicleXP*multiplier;
		case SoldierStorage.XPType.HeavyVehicle:
			return enemyHeavyVehicleXP*multiplier;
		case SoldierStorage.XPType.LevelEnd:
			return levelEndXP*multiplier;
		default:
			return 0;
		}
	}
	
	/// <summary>
	/// Zero-sized at start, so no point lies inside them and IsAllowableTouchPosition returns true
	/// until the setters run.
	/// </summary>
	private static Rect specialWeaponsZone = new Rect(0, 0, 0, 0);
	private static Rect mapButtonZone = new Rect(0, 0, 0, 0);
	private static Rect hqButtonZone = new Rect(0, 0, 0, 0);
	
	/// <summary>
	/// Builds a zone pinned to the screen's bottom-right corner. Its width is the horizontal
	/// distance between the corners, and its height is Screen.height minus bottomRight.y; topLeft.y
	/// is ignored. On a 960x640 screen with topLeft.x 800, bottomRight.x 950 and bottomRight.y 540,
	/// the zone is x 810, y 540, width 150, height 100.
	/// </summary>
	public static void SetSpecialWeaponCancelBottomLeft(Vector2 topLeft, Vector2 bottomRight)
	{
		specialWeaponsZone.width = Mathf.Abs(topLeft.x - bottomRight.x);
		specialWeaponsZone.height = Screen.height - bottomRight.y;
		specialWeaponsZone.x = Screen.width - specialWeaponsZone.width;
		specialWeaponsZone.y = Screen.height - specialWeaponsZone.height;
	}
	
	/// <summary>
	/// Stored as given. It must use the same coordinate space as the points later passed to
	/// IsAllowableTouchPosition.
	/// </summary>
	public static void SetMapButtonCancelZone(Rect cancelZone)
	{
		mapButtonZone = cancelZone;
	}
	
	public static void SetHQButtonCancelZone(Rect cancelZone)
	{
		hqButtonZone = cancelZone;
	}
	
	/// <summary>
	/// Checks only the special weapon zone. Rect.Contains includes the minimum edges and excludes
	/// the maximum edges.
	/// </summary>
	public static bool IsSpecialWeaponShootCancelPosition(float x, float y)
	{
		return specialWeaponsZone.Contains(new Vector2(x, y));
	}
	
	/// <summary>
	/// Returns true only when the point lies outside all three registered zones.
	/// </summary>
	public static bool IsAllowableTouchPosition(float x, float y)
	{
		if(specialWeaponsZone.Contains(new Vector2(x, y))
			|| hqButtonZone.Contains(new Vector2(x, y))
			|| mapButtonZone.Contains(new Vector2(x, y)))
			return false;
		else
			return true;
	}
	
	
	/// <summary>
	/// A separate z depth for each HUD layer, ordered from 15000 for the map down to 1000 for the
	/// rank.
	/// </summary>
	public static float zValueForMap = 15000f;
	public static float zValueForCommandPointsBar = 10000f;
	public static float zValueForNotificationMissionsText = 9500f;
	public static float zValueForNotificationCommandPoints = 9100f;
	public static float zValueForNotificationText = 9000f;
	public static float zValueForNotificationLifeTime = 8500f;
	public static float zValueForHealthBar = 2000f;
	public static float zValueForRank = 1000f;
	
	
	public static float learningDelayTriggered = 0f;
	public static float learningDelayTimed = 3f;
	public static float learningDelayCollectable = 2f;
	public static float learningDelayParatrooper = 2f;
	public static float learningDelayMedevac = 4f;
	public static float learningDelayExtraction = 2f;
	
	public static float airDropYValue = 40f;
	
	public static int realMoneyMenuCommandPoints1 = 100000;
	public static int realMoneyMenuCommandPoints2 = 250000;
	public static int realMoneyMenuCommandPoints3 = 500000;
	public static int realMoneyMenuCommandPoints4 = 1000000;
	public static int realMoneyMenuCommandPoints5 = 5000000;
	public static int realMoneyMenuDogTags1 = 7;
	public static int realMoneyMenuDogTags2 = 15;
	public static int realMoneyMenuDogTags3 = 24;
	public static int realMoneyMenuDogTags4 = 50;
	public static int realMoneyMenuDogTags5 = 150;
	
	public static int refererCommandPoints = 50000;
	
	/// <summary>
	/// Returns false unconditionally, so callers always take the not-low path.
	/// </summary>
	public static bool IsLowiPhoneGeneration()//Named for other dpi devices
	{
		return false;
	}
}
