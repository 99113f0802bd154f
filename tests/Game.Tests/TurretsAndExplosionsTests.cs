// Turrets and vehicles; explosions, barrels, fences, decals, gates and swap points.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh level scene with BuildLevel, adds the objects under test, advances the
/// engine loop by frames or seconds, then checks hit points, spawned clones and scoring.
/// </summary>
public class TurretsAndExplosionsTests : GameTest
{
	// What a level scene holds for these: camera (shake, decals), features (area damage), path finder and the ground.
	void BuildLevel()
	{
		StartGame();
		// Resetting the level statics keeps command points from earlier tests out of the exact
		// total asserted after the technical is destroyed.
		LevelStatics.ResetLevelStatics();
		GameObject camera = Make<Camera>("Main Camera", "MainCamera").gameObject;
		camera.AddComponent<CameraFollowTarget>();
		DecalSystem decals = camera.AddComponent<DecalSystem>();
		// With a pool of one explosion decal, Find("Decal(Clone)") in the grenade test can only
		// return one object, whichever explosion placed it last.
		decals.explosionMax = 1;
		decals.explosionPrefab = Prefab(Rendered("Decal"));
		Make<CountAreaDamage>("Features", "Features");
		Make<Transform>("LevelEnd", "LevelEnd");
		Make<AstarPath>("Pathfinder");
		BoxCollider ground = Make<BoxCollider>("Ground");
		ground.gameObject.layer = LayerMask.NameToLayer("Ground");
		ground.size = new Vector3(100f, 1f, 100f);
		// A box 1 unit high centred at y = -0.5 spans -1 to 0, so the ground's top face lies at y
		// = 0.
		ground.center = new Vector3(0f, -0.5f, 0f);
	}

	static Transform Effect(string name)
	{
		ParticleEmitter effect = Make<ParticleEmitter>(name);
		effect.gameObject.AddComponent<ParticleAnimator>();
		return Prefab(effect);
	}

	/// <summary>
	/// Returns the Health so tests can read hit points directly; untouched characters are asserted
	/// at 100, the starting value these tests rely on.
	/// </summary>
	static Health Character<T>(string name, string tag, Vector3 position) where T : CharacterBase
	{
		Health health = Make<Health>(name, tag);
		health.transform.position = position;
		health.gameObject.AddComponent<CharacterController>();
		health.gameObject.AddComponent<Animation>();
		health.gameObject.AddComponent<T>();
		return health;
	}

	static AreaDamage Grenade(Vector3 position, float damage)
	{
		AreaDamage grenade = Make<AreaDamage>("Grenade");
		grenade.transform.position = position;
		grenade.explosionPrefab = Effect("Explosion");
		grenade.damage = damage;
		// Radius 8 is the default here; the grenade-on-the-ground test narrows it to 4.
		grenade.damageRadius = 8f;
		return grenade;
	}

	// A technical: a driving vehicle with a kill zone in front and a machine-gun turret on top.
	static VehicleBase Technical(float hitPoints)
	{
		VehicleBase vehicle = Make<VehicleBase>("Technical", "Technical");
		vehicle.gameObject.AddComponent<Health>().hitPoints = hitPoints;
		vehicle.gameObject.AddComponent<BoxCollider>();
		// Naming the clip "drive" gives animation.Play() in the first test a default clip to run.
		vehicle.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "drive" };
		vehicle.commandPointsType = CommandPoints.CommandPointsType.EnemyLightVehicle;
		VehicleDestroyed wreck = Make<VehicleDestroyed>("Wreck");
		wreck.explosionPrefab = Effect("Explosion");
		vehicle.destroyedPrefab = Prefab(wreck);
		BoxCollider killZone = Make<BoxCollider>("KillZone", "Untagged", vehicle.transform);
		killZone.isTrigger = true;
		// The kill zone sits 3 units along local -z from the technical at the origin; the run-over
		// soldier is later moved to (0, 0, -3), inside it.
		killZone.center = new Vector3(0f, 0f, -3f);
		killZone.gameObject.AddComponent<VehicleKillZone>();
		TechnicalTurret turret = Make<TechnicalTurret>("Turret", "TechnicalTurret", vehicle.transform);
		Make<AudioSource>("weapon", "Untagged", turret.transform);
		turret.ammoPrefab = Prefab(Make<BulletHit>("Bullet"));
		// Zero shuffle angle keeps the turret's aim steady, which lets the first test require its
		// forward to point almost exactly at the gunned soldier.
		turret.shootingShuffleAngle = 0f;
		return vehicle;
	}

	[Fact]
	public void TechnicalDrivesShootsKillsInItsPathAndLeavesItsWreck()
	{
		BuildLevel();
		VehicleBase technical = Technical(30f);
		Health gunned = Character<CharacterSoldier>("Soldier", "Soldier", new Vector3(20f, 0f, 0f));
		Health runOver = Character<CharacterSoldier>("Soldier", "Soldier", new Vector3(0f, 0f, -20f));
		EngineLoop.RunFrames(1);
		technical.animation.Play();
		EngineLoop.RunSeconds(6f);
		Assert.True(gunned.hitPoints < 100f);
		Transform turret = technical.transform.Find("Turret");
		// A dot product above 0.96 means the turret faces within about 16 degrees of +x, where the
		// soldier at (20, 0, 0) stands.
		Assert.True(Vector3.Dot(turret.forward, Vector3.right) > 0.96f);
		runOver.transform.position = new Vector3(0f, 0f, -3f);
		EngineLoop.RunFrames(1);
		Assert.True(runOver.GetComponent<CharacterBase>().isDead);

		// Going by the falloff test, a grenade 1 unit away deals its full damage, so 30 damage
		// removes all 30 of the technical's hit points.
		Grenade(new Vector3(1f, 0f, 0f), 30f).Explosion();
		EngineLoop.RunFrames(2);
		// Unity's overloaded equality makes a destroyed object compare equal to null.
		Assert.True(technical == null);
		Assert.NotNull(GameObject.Find("Wreck(Clone)"));
		Assert.Equal(GameSettings.GetCommandPointsValue(CommandPoints.CommandPointsType.EnemyLightVehicle), LevelStatics.GetCommandPoints());
		AssertNoScriptErrors();
	}

	[Fact]
	public void TurretDoesNotShootOutOfRange()
	{
		BuildLevel();
		Technical(30f);
		// At 45 units from the turret, five seconds pass without any hit or any bullet clone.
		Health soldier = Character<CharacterSoldier>("Soldier", "Soldier", new Vector3(45f, 0f, 0f));
		EngineLoop.RunSeconds(5f);
		Assert.Equal(100f, soldier.hitPoints);
		Assert.Null(GameObject.Find("Bullet(Clone)"));
	}

	[Theory]
	[InlineData(2, false)]
	[InlineData(3, true)]
	public void VehicleIsDestroyedOnlyWhenItsHitPointsRunOut(int hits, bool destroyed)
	{
		BuildLevel();
		VehicleBase technical = Technical(30f);
		EngineLoop.RunFrames(1);
		for (int i = 0; i < hits; i++)
		{
			Grenade(new Vector3(1f, 0f, 0f), 10f).Explosion();
			EngineLoop.RunFrames(1);
		}
		// One more frame lets a destruction requested during the last hit take effect before the
		// checks.
		EngineLoop.RunFrames(1);
		Assert.Equal(destroyed, technical == null);
		Assert.Equal(destroyed, GameObject.Find("Wreck(Clone)") != null);
	}

	[Fact]
	public void GrenadeExplodesOnTheGroundHurtingInItsRadiusBreakingBarrelAndFence()
	{
		BuildLevel();
		Health near = Character<CharacterEnemy>("Enemy", "Enemy", new Vector3(2f, 0f, 0f));
		Health far = Character<CharacterEnemy>("Enemy", "Enemy", new Vector3(10f, 0f, 0f));
		ExplosiveBarrel barrel = Rendered("Barrel").gameObject.AddComponent<ExplosiveBarrel>();
		barrel.transform.position = new Vector3(-3f, 0f, 0f);
		barrel.gameObject.AddComponent<Health>().hitPoints = 5f;
		barrel.gameObject.AddComponent<AudioSource>();
		barrel.gameObject.AddComponent<BoxCollider>();
		Make<ParticleEmitter>("Sparks", "Untagged", barrel.transform);
		DestructibleFence fence = Make<DestructibleFence>("Fence");
		fence.transform.position = new Vector3(0f, 0f, -3f);
		fence.gameObject.AddComponent<Health>().hitPoints = 5f;
		fence.gameObject.AddComponent<BoxCollider>();
		BrokenFence broken = Make<BrokenFence>("BrokenFence");
		broken.effect = Effect("Dust");
		broken.gameObject.AddComponent<ParticleEmitter>();
		broken.gameObject.AddComponent<ParticleAnimator>();
		fence.effectPrefab = Prefab(broken);
		EngineLoop.RunFrames(1);

		// No explicit Explosion call follows; the grenade sits 0.3 above the ground with a trigger
		// sphere and is expected to blow up on contact within one frame.
		AreaDamage grenade = Grenade(new Vector3(0f, 0.3f, 0f), 10f);
		// Radius 4 covers the enemy at 2 units, the barrel at 3 and the fence at 3, but not the
		// enemy at 10.
		grenade.damageRadius = 4f;
		grenade.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		EngineLoop.RunFrames(1);
		Assert.True(grenade == null);
		Assert.Equal(90f, near.hitPoints);
		Assert.Equal(100f, far.hitPoints);
		Assert.True(fence == null);
		// The barrel's decal came first; the grenade's reuses the pool's only decal.
		Assert.Equal(new Vector3(0f, 0.25f, 0f), GameObject.Find("Decal(Clone)").transform.position);
		EngineLoop.RunSeconds(2f);
		// After two seconds the explosion effect is gone, the barrel is destroyed and the broken
		// fence's dust effect has spawned.
		Assert.Null(GameObject.Find("Explosion(Clone)"));
		Assert.True(barrel == null);
		Assert.NotNull(GameObject.Find("Dust(Clone)"));
		AssertNoScriptErrors();
	}

	/// <summary>
	/// With 10 damage and radius 8: at 1 unit all 10 is lost (90 left), at 6 units 5 is lost (95
	/// left), and at 9 units, outside the radius, none.
	/// </summary>
	[Theory]
	[InlineData(1f, 90f)]
	[InlineData(6f, 95f)]
	[InlineData(9f, 100f)]
	public void ExplosionDamageFallsOffWithDistance(float distance, float hitPointsLeft)
	{
		BuildLevel();
		Health enemy = Character<CharacterEnemy>("Enemy", "Enemy", new Vector3(distance, 0f, 0f));
		EngineLoop.RunFrames(1);
		Grenade(Vector3.zero, 10f).Explosion();
		// Precision 3 compares to three decimal places, allowing for float rounding in the
		// falloff.
		Assert.Equal(hitPointsLeft, enemy.hitPoints, 3);
	}

	[Fact]
	public void GateOpensAndFreesItsPath()
	{
		BuildLevel();
		GateManager gate = Make<GateManager>("Gate");
		gate.gameObject.AddComponent<AudioSource>();
		gate.gate1 = Make<BoxCollider>("Gate1").transform;
		gate.gate1.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "open_gate1" };
		gate.gate1AnimationSpeedFactor = 2f;
		EngineLoop.RunFrames(1);
		gate.OpenGate();
		EngineLoop.RunFrames(1);
		Assert.True(gate.audio.isPlaying);
		Assert.True(gate.gate1.animation.IsPlaying("open_gate1"));
		// The speed factor set on the gate becomes the open animation's playback speed.
		Assert.Equal(2f, gate.gate1.animation["open_gate1"].speed);
		// The gate collider's bounds are expected among the pathfinder's graph updates, so the
		// graph is updated where the gate stood.
		Assert.Contains(gate.gate1.collider.bounds, AstarPath.active.GraphUpdates);
		AssertNoScriptErrors();
	}

	[Fact]
	public void SwapPointSwapsInItsSoldierWhenTheSquadArrives()
	{
		BuildLevel();
		Health soldier = Character<CharacterSoldier>("Soldier", "Soldier", new Vector3(20f, 0f, 0f));
		SwapPoint point = Make<SwapPoint>("SwapPoint");
		point.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		point.GetComponent<SphereCollider>().radius = 3f;
		point.newSoldierPrefab = Prefab(Character<CharacterSoldier>("NewSoldier", "Soldier", Vector3.zero));
		EngineLoop.RunFrames(1);
		point.StartSwapPoint();
		point.ActivatePoint();
		EngineLoop.RunFrames(2);
		GameObject newSoldier = GameObject.Find("NewSoldier(Clone)");
		// While waiting, the swapped-in soldier is untagged, so it does not yet count as a squad
		// soldier.
		Assert.Equal("Untagged", newSoldier.tag);
		// Moving the soldier to (1, 0, 0) brings it inside the point's 3-unit trigger radius
		// around the origin, which completes the swap.
		soldier.transform.position = new Vector3(1f, 0f, 0f);
		EngineLoop.RunFrames(2);
		Assert.Equal("Soldier", newSoldier.tag);
		Assert.True(newSoldier.animation.IsPlaying("cheer"));
		AssertNoScriptErrors();
	}
}
