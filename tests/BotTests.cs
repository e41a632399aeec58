/*
 * Plays bot and trigger behaviour on a loaded survival scene. Each test moves the player, bots or
 * food, then advances time with Scene.Step for one frame or a "wait" command for a span. It then
 * checks health, stats, clips and whether objects still exist. WithBotAt pins one bot in place and
 * Thing drops a tagged trigger box. Timed events are bracketed by a wait just short of the mark
 * and a short wait past it, so both sides are checked. Sound lines are captured through
 * PlayerTests.Output.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the bots do and what the player meets, each played on the example's scene.
/// </summary>
public class BotTests
{
	/// <summary>Loads survival and stands the bot still at the given place.</summary>
	private static GameScene WithBotAt(out BotController bot, string kind, Vector3 at, float health = 1000)
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		// Any kind other than "lion" or "goat" falls through to the boar.
		bot = kind == "lion" ? s.lion : kind == "goat" ? s.goat : s.boar;
		bot.transform.position = at;
		// Speed zero keeps the bot where it was put, so distance-driven behaviour stays fixed for
		// the test.
		bot.speedAnimal = 0;
		// The default of 1000 leaves room for every attack's damage without killing the bot.
		bot.healthMax = bot.healthCurrent = health;
		// One frame lets the scene react to the new placement before the caller's asserts.
		Scene.Step();
		return s;
	}

	private static GameObject Thing(string tag, Vector3 at, int layer = 0)
	{
		GameObject g = new GameObject(tag) { tag = tag, layer = layer };
		g.transform.position = at;
		// isTrigger makes the box overlap other triggers instead of blocking movement.
		g.AddComponent<BoxCollider>().isTrigger = true;
		return g;
	}

	/// <summary>
	/// The columns are the PlayerController method, the goat's z, the damage, the energy cost and
	/// the water cost. SpellBeckAttack uses z = -2, the opposite side from the others. For
	/// PlayerRunAttack, health goes 1000 → 960, energy 100 → 80 and water stays at 100.
	/// </summary>
	[Theory]
	[InlineData("PlayerAttack", 2, 10, 5, 0)]
	[InlineData("PlayerRunAttack", 2, 40, 20, 0)]
	[InlineData("SpellSwipe", 2, 20, 45, 40)]
	[InlineData("SpellBeckAttack", -2, 20, 25, 15)]
	public void AttacksHurtTheBotInTheirTriggerAtTheirCost(string button, float z, float damage, int energy, int water)
	{
		GameScene s = WithBotAt(out BotController goat, "goat", new Vector3(0, 0, z));
		// Reflection calls the public parameterless method named in the row. If that method is
		// renamed, GetMethod returns null and Invoke throws.
		typeof(PlayerController).GetMethod(button).Invoke(s.plc, null);
		Assert.Equal(1000 - damage, goat.healthCurrent);
		Assert.Equal(100 - energy, s.plc.energyCurrent);
		Assert.Equal(100 - water, s.plc.waterCurrent);
	}

	[Fact]
	public void AttacksHitNothingWhenTheTriggerHoldsNoAnimal()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		// At (0,0,2) the trigger holds food, as the coltag check confirms, so the attack finds
		// something that is not an animal.
		s.player.transform.position = new Vector3(0, 0, 2);
		s.Command("wait 0.1");
		Assert.Equal("food", s.plc.PTC.coltag);
		// No punch sound and all six food items remaining mean the attack neither landed nor
		// consumed anything.
		Assert.DoesNotContain("soundPunch", PlayerTests.Output(() => s.Command("PlayerRunAttack")));
		Assert.Equal(6, s.food.FindAll(f => f != null).Count);
	}

	[Fact]
	public void AnAggressiveBotInRangeTurnsToThePlayerAndBitesEveryOneAndAHalfSeconds()
	{
		GameScene s = WithBotAt(out BotController lion, "lion", new Vector3(2, 0, 0));
		Image redFade = GameObject.Find("FadeRed").GetComponent<Image>();
		// Yaw 270 points the lion's forward along -x, back from x = 2.
		Assert.Equal(270f, lion.transform.rotation.eulerAngles.y, 1f);
		// The first bite already landed during the setup step: 100 → 97.
		Assert.Equal(97, s.plc.healthCurrent);
		Assert.True(redFade.color.a > 0, "the red fade flashes");
		Assert.True(lion.anim.IsPlaying("Attack"));

		// 1.4 s brings no second bite. The next 0.2 s crosses 1.5 s and brings the sound and 97 →
		// 94.
		s.Command("wait 1.4");
		Assert.Equal(97, s.plc.healthCurrent);
		Assert.Contains("[sound] soundLionAttack", PlayerTests.Output(() => s.Command("wait 0.2")));
		Assert.Equal(94, s.plc.healthCurrent);
	}

	[Fact]
	public void APassiveBotBitesOnlyOnceProvoked()
	{
		GameScene s = WithBotAt(out BotController goat, "goat", new Vector3(0, 0, 2));
		// Passive, the goat spends two seconds in front without biting.
		s.Command("wait 2");
		Assert.Equal(100, s.plc.healthCurrent);
		// The hit sets agressive, and a bite follows within the next two seconds.
		s.plc.PlayerAttack();
		s.Command("wait 2");
		Assert.True(goat.agressive);
		Assert.True(s.plc.healthCurrent < 100, "the provoked goat bites");
	}

	[Fact]
	public void ABotBorderTurnsTheBotBackAndCalmsIt()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		BotController lion = s.lion;
		// After the border step, healthMax is expected to equal this 20. The lion faces yaw 0 and
		// stays calm a second later.
		lion.healthCurrent = 20;
		lion.transform.position = new Vector3(0, 0, 69.5f);
		Scene.Step();
		Assert.False(lion.agressive);
		Assert.Equal(20, lion.healthMax);
		Assert.Equal(0f, lion.transform.rotation.eulerAngles.y, 0.1f);
		s.Command("wait 1");
		Assert.False(lion.agressive);
	}

	[Fact]
	public void AKilledBotRewardsThePlayerAndItsCorpseIsRemovedAfterItsTimer()
	{
		GameScene s = WithBotAt(out BotController boar, "boar", new Vector3(10, 0, 10), 30);
		Vector3 forward = boar.transform.forward;
		// Zeroing health directly kills the boar on the next step, with no attack involved.
		boar.healthCurrent = 0;
		Assert.Contains("[sound] soundBoarDeath", PlayerTests.Output(Scene.Step));
		// The forward vector is unchanged while up ends at y = -1, so the body is rolled over
		// about its forward axis.
		Assert.Equal(forward, boar.transform.forward);
		Assert.Equal(-1f, (boar.transform.rotation * Vector3.up).y, 3);
		Assert.Equal(1, s.plc.currentBoar);
		// One kill gives 35 to both XP and xpCurrency and counts one mission kill.
		Assert.Equal(35, s.gm.playerInfo.XP);
		Assert.Equal(35, s.gm.playerInfo.xpCurrency);
		Assert.Equal(1, s.gm.GetComponent<MissionManager>().killCurrent);
		Assert.True(boar.anim.IsPlaying("Death"));

		// 29.8 s and 0.3 s bracket the 30-second corpse timer. The null checks rely on
		// UnityEngine.Object equality reporting a destroyed object as null.
		s.Command("wait 29.8");
		Assert.Equal(1, s.plc.currentBoar);
		Assert.True(boar != null, "the corpse stays 30 seconds");
		s.Command("wait 0.3");
		Assert.True(boar == null, "the corpse is gone");
	}

	[Fact]
	public void ADeadForAnimalTriggerEndsTheBotInThreeSecondsWithoutReward()
	{
		GameScene s = WithBotAt(out BotController goat, "goat", new Vector3(10, 0, 10));
		// The trigger sits exactly on the goat's spot.
		Thing("DeadForAnimal", new Vector3(10, 0, 10));
		// 2.9 s and 0.2 s bracket three seconds. currentGoat staying 0 shows there is no kill
		// credit.
		s.Command("wait 2.9");
		Assert.True(goat != null);
		s.Command("wait 0.2");
		Assert.True(goat == null);
		Assert.Equal(0, s.plc.currentGoat);
	}

	[Fact]
	public void FarBotsAndFoodDespawnUnlessNeeded()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		// Boar and goat differ only in how far out they are placed. The lion is as far out as the
		// boar but is kept because iNeed is set. The food at z = 96 goes, while the food at y = 94
		// stays.
		s.boar.transform.position = new Vector3(121, 10, 0);
		s.goat.transform.position = new Vector3(0, 0, 119);
		s.lion.transform.position = new Vector3(0, 0, -121);
		s.lion.iNeed = true;
		s.food[0].transform.position = new Vector3(0, 0, 96);
		s.food[1].transform.position = new Vector3(0, 94, 0);
		Scene.Step();
		Assert.True(s.boar == null);
		Assert.True(s.goat != null);
		Assert.True(s.lion != null);
		Assert.True(s.food[0] == null);
		Assert.True(s.food[1] != null);
	}

	[Fact]
	public void TheHealthBarFollowsTheBotsHealthClampedAtZero()
	{
		// 12 of 30 health gives 0.4 on ind and the remaining 0.6 on indb. At -6 the bar clamps to
		// 0 and 1.
		GameScene s = WithBotAt(out BotController lion, "lion", new Vector3(0, 0, 30), 30);
		HealthIndicator bar = Object.FindObjectOfType<HealthIndicator>();
		Assert.Same(lion, bar.botc);
		lion.healthCurrent = 12;
		Scene.Step();
		Assert.Equal(0.4f, bar.ind.localScale.x, 4);
		Assert.Equal(0.6f, bar.indb.localScale.x, 4);
		lion.healthCurrent = -6;
		Scene.Step();
		Assert.Equal(0f, bar.ind.localScale.x);
		Assert.Equal(1f, bar.indb.localScale.x);
	}

	[Fact]
	public void TheRadarMarksBotsByThreatAtTheirOffsetAndHidesFarOnes()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		// The player at (2,0,1) and goat at (-8,0,11) give the goat marker (-10, 10, 0): the world
		// x and z offsets become the marker's x and y. The boar at z = 75 gets a fully transparent
		// marker.
		s.player.transform.position = new Vector3(2, 0, 1);
		s.goat.transform.position = new Vector3(-8, 0, 11);
		s.boar.transform.position = new Vector3(0, 0, 75);
		Scene.Step();
		Assert.Equal(Color.red, s.markers[0].color);
		Assert.Equal(Color.yellow, s.markers[1].color);
		Assert.Equal(0f, s.markers[2].color.a);
		Vector3 goat = s.goat.transform.position;
		Assert.Equal(new Vector3(goat.x - 2, goat.z - 1, 0), s.markers[1].transform.localPosition);
	}

	[Fact]
	public void TheOptimizerSwitchesFarObjectsOffAndNearOnesBackOn()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		s.Command("wait 0.1");
		Assert.False(s.farTree.activeSelf);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("Tree").Length);
		// Moving to z = -50 brings farTree back into range, and it is reactivated.
		s.player.transform.position = new Vector3(0, 0, -50);
		s.Command("wait 0.1");
		Assert.True(s.farTree.activeSelf);
	}

	[Fact]
	public void ThePlayersTriggersIgnoreLayer12AlliesAndNeutrals()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		// Each Thing sits on the trigger itself. A layer 12 animal, an ally and a neutral leave
		// colobj null, while the later water is picked up.
		Vector3 front = s.plc.PTC.transform.position;
		Thing("Animal", front, 12);
		Thing("ally", front);
		Thing("neutral", front);
		s.Command("wait 0.1");
		Assert.Null(s.plc.PTC.colobj);
		Thing("water", front);
		s.Command("wait 0.1");
		Assert.Equal("water", s.plc.PTC.coltag);
	}

	[Fact]
	public void LeavingWhatTheTriggerHoldsClearsIt()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		s.player.transform.position = new Vector3(0, 0, 2);
		s.Command("wait 0.1");
		Assert.Equal("food", s.plc.PTC.coltag);
		// Leaving the overlap sets coltag to a real null. FoodIsLetGoBeyondElevenUnits instead
		// expects the string "null".
		s.player.transform.position = Vector3.zero;
		s.Command("wait 0.1");
		Assert.Null(s.plc.PTC.colobj);
		Assert.Null(s.plc.PTC.coltag);
	}

	[Fact]
	public void FoodIsLetGoBeyondElevenUnits()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		// The box is 30 long, so at z = 13 it still overlaps the trigger. The release at 13
		// therefore comes from distance, not from leaving the trigger.
		s.food[0].GetComponent<BoxCollider>().size = new Vector3(1, 1, 30);
		s.food[0].transform.position = new Vector3(0, 0, 10);
		s.Command("wait 0.1");
		Assert.Same(s.food[0], s.plc.PTC.colobj);
		s.food[0].transform.position = new Vector3(0, 0, 13);
		Scene.Step();
		Assert.Null(s.plc.PTC.colobj);
		Assert.Equal("null", s.plc.PTC.coltag);
	}

	[Fact]
	public void RoamingBotsIdleRunAndWalkPlayingEachStatesClip()
	{
		GameScene s = GameScene.Load(PlayerTests.Survival, null);
		// state indexes clips: 0 Idle, 1 Run, 2 Walk.
		string[] clips = { "Idle", "Run", "Walk" };
		HashSet<int> seen = new HashSet<int>();
		// Over 3000 frames the goat is expected to visit all three states, and each frame checks
		// that the playing clip matches the state.
		for (int frame = 0; frame < 3000; frame++)
		{
			Scene.Step();
			seen.Add(s.goat.state);
			Assert.True(s.goat.anim.IsPlaying(clips[s.goat.state]), "state " + s.goat.state);
		}
		Assert.Equal(new HashSet<int> { 0, 1, 2 }, seen);
	}
}
