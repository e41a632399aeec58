/*
 * Plays player actions on a loaded scene. Buttons go through s.Command or direct PlayerController
 * calls, and time passes through waits and Scene.Step. Results are read from stats, UI text,
 * PlayerPrefs and GameManager state. Output swaps Console.Out for a StringWriter during one action
 * so tests can search the sound and analytics lines. Its finally block restores the console even
 * when the action throws. Campaign and Survival are the mode values passed to GameScene.Load.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What the player does, each played on the example's scene as the program plays it.
/// </summary>
public class PlayerTests
{
	public const int Campaign = 0;
	public const int Survival = 1;

	/// <summary>What the stand-ins write out (sounds, analytics) while the action runs.</summary>
	public static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	/// <summary>
	/// Campaign level 2 shows its kill goal with a counter at 0. Survival shows SURVIVE and leaves
	/// the info text null.
	/// </summary>
	[Theory]
	[InlineData(Campaign, 2, "Kill 1 lion", "Kill 0/1 lion")]
	[InlineData(Survival, 2, "SURVIVE", null)]
	public void ALevelStartsAtTheStartPointWithFullStatsAndItsMission(int mode, int level, string mission, string info)
	{
		GameScene s = GameScene.Load(mode, level);
		PlayerController plc = s.plc;
		Assert.Equal(plc.stPos.position, s.player.transform.position);
		Assert.Equal(new[] { 100, 100, 100, 100 }, new[] { plc.healthCurrent, plc.energyCurrent, plc.foodCurrent, plc.waterCurrent });
		Assert.Equal(mission, plc.TEXTMISS.text);
		Assert.Equal(info, plc.TEXTINFO.text);
		Assert.Equal("1", plc.counterLEVEL.text);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<LANRIDORFlurry>());
	}

	[Fact]
	public void TheJoystickTurnsAndWalksTheSheepAlongItsHeading()
	{
		GameScene s = GameScene.Load(Survival, null);
		GUITexture backdrop = GameObject.Find("SingleJoyBack").GetComponent<GUITexture>();
		// Holding full right for 0.62 s turns the sheep to yaw 90. The joystick backdrop shows at
		// alpha 0.1 while the stick is held.
		s.Command("joy 1 0");
		s.Command("wait 0.62");
		Assert.Equal(90f, s.player.transform.rotation.eulerAngles.y, 0.5f);
		Assert.Equal(0.1f, backdrop.color.a);

		// Walking forward follows the heading: atan2(x, z) of the position matches the yaw within
		// a degree. The walk earns 5 XP and costs energy.
		s.Command("joy 0 1");
		s.Command("wait 1.1");
		Vector3 p = s.player.transform.position;
		Assert.True(p.x > 8, "walked east: " + p);
		Assert.Equal(s.player.transform.rotation.eulerAngles.y, Math.Atan2(p.x, p.z) * 180 / Math.PI, 1);
		Assert.Equal(5, s.gm.playerInfo.XP);
		Assert.True(s.plc.energyCurrent < 100, "running costs energy");

		// Releasing the stick refills energy to 100 within 0.5 s and hides the backdrop.
		s.Command("joy 0 0");
		s.Command("wait 0.5");
		Assert.Equal(100, s.plc.energyCurrent);
		Assert.Equal(0f, backdrop.color.a);
	}

	[Fact]
	public void SprintDoublesTheSpeedForFiveSeconds()
	{
		GameScene s = GameScene.Load(Survival, null);
		// Sprint takes 5 water at once and leaves energy between 90 and 92.
		s.Command("PlayerRun");
		Assert.Equal(95, s.plc.waterCurrent);
		Assert.InRange(s.plc.energyCurrent, 90, 92);
		s.Command("joy 0 1");
		s.Command("wait 0.1");
		float z = s.player.transform.position.z;
		// One step covers runSpeed × 1.5 × fixedDeltaTime, doubled while sprinting.
		Scene.Step();
		Assert.Equal(s.plc.runSpeed * 1.5f * Time.fixedDeltaTime * 2, s.player.transform.position.z - z, 4);

		// At 4.6 s speedFocus is still 2. At 5.1 s it is back to 1.
		s.Command("wait 4.5");
		Assert.Equal(2f, s.plc.speedFocus);
		s.Command("wait 0.5");
		Assert.Equal(1f, s.plc.speedFocus);
	}

	/// <summary>
	/// Each row puts one resource just below that action's cost, and nothing changes. Sprint needs
	/// 10 energy and 5 water; heal needs 80 energy and 30 water.
	/// </summary>
	[Theory]
	[InlineData("PlayerRun", 9, 100)]
	[InlineData("PlayerRun", 100, 4)]
	[InlineData("SpellHeal", 79, 100)]
	[InlineData("SpellHeal", 100, 29)]
	public void SprintAndHealAreRefusedWhenEnergyOrWaterIsShort(string button, int energy, int water)
	{
		GameScene s = GameScene.Load(Survival, null);
		s.plc.healthCurrent = 40;
		s.plc.energyCurrent = energy;
		s.plc.waterCurrent = water;
		s.Command(button);
		Assert.Equal(1f, s.plc.speedFocus);
		Assert.Equal(40, s.plc.healthCurrent);
		Assert.Equal(water, s.plc.waterCurrent);
	}

	[Fact]
	public void HealGivesBackHalfTheHealthClampedAtTheMaximum()
	{
		GameScene s = GameScene.Load(Survival, null);
		s.plc.healthCurrent = 30;
		// From 30, heal adds 50 to reach 80, spending 80 energy and 30 water. From 90 it stops at
		// 100.
		s.plc.SpellHeal();
		Assert.Equal(new[] { 80, 20, 70 }, new[] { s.plc.healthCurrent, s.plc.energyCurrent, s.plc.waterCurrent });

		s.plc.healthCurrent = 90;
		s.plc.energyCurrent = 100;
		s.plc.SpellHeal();
		Assert.Equal(100, s.plc.healthCurrent);
	}

	[Fact]
	public void EatingInFrontAddsItsStatsRemovesTheFoodAndCounts()
	{
		GameScene s = GameScene.Load(Survival, null);
		// With nothing in front, eating does nothing and the food button stays hidden.
		s.Command("PlayerFood");
		Assert.False(s.plc.btnFood.activeSelf);
		Assert.Equal(0, s.plc.currentEat);

		s.player.transform.position = new Vector3(0, 0, 2);
		s.Command("wait 0.1");
		Assert.True(s.plc.btnFood.activeSelf);
		s.plc.foodCurrent = 50;
		s.plc.healthCurrent = 50;
		s.plc.waterCurrent = 50;
		// One food item gives +10 food, +8 health, +5 water and 20 XP, and one of six items is
		// removed.
		s.Command("PlayerFood");
		Assert.Equal(1, s.plc.currentEat);
		Assert.Equal(new[] { 60, 58, 55 }, new[] { s.plc.foodCurrent, s.plc.healthCurrent, s.plc.waterCurrent });
		Assert.Equal(20, s.gm.playerInfo.XP);
		Assert.Equal(5, s.food.FindAll(f => f != null).Count);
		Assert.True(s.sheep.IsPlaying("Eat"));
	}

	[Fact]
	public void DrinkingAddsWaterUntilFull()
	{
		GameScene s = GameScene.Load(Survival, null);
		// Facing yaw 90 at x = 3 puts something edible or drinkable in front, as btnFood shows.
		s.player.transform.rotation = Quaternion.Euler(0, 90, 0);
		s.player.transform.position = new Vector3(3, 0, 0);
		s.Command("wait 0.1");
		Assert.True(s.plc.btnFood.activeSelf);
		s.plc.waterCurrent = 50;
		s.plc.healthCurrent = 50;
		s.Command("PlayerFood");
		s.Command("wait 0.3");
		// One press plus 0.3 s takes water 50 → 75 and health 50 → 55.
		Assert.Equal(75, s.plc.waterCurrent);
		Assert.Equal(55, s.plc.healthCurrent);

		// From 90, two drinks fill it up and the third is cancelled.
		s.plc.waterCurrent = 90;
		s.Command("PlayerFood");
		s.Command("wait 0.3");
		Assert.Equal(100, s.plc.waterCurrent);
		// Health rises only 2 here, against 5 for the first press.
		Assert.Equal(57, s.plc.healthCurrent);
	}

	[Fact]
	public void JumpLeapsTowardTheMarkerAndCannotRestartMidAir()
	{
		GameScene s = GameScene.Load(Survival, null);
		Rigidbody body = s.player.GetComponent<Rigidbody>();
		s.Command("PlayerJump");
		// A jump at yaw 0 sets 6 up and 3 along the heading. Jumping again after turning keeps
		// this velocity while airborne; after a second the jump goes along +x.
		Assert.Equal(new Vector3(0, 6, 3), body.velocity);
		Assert.True(s.sheep.IsPlaying("Idle"));

		s.player.transform.rotation = Quaternion.Euler(0, 90, 0);
		s.Command("PlayerJump");
		Assert.Equal(new Vector3(0, 6, 3), body.velocity);
		s.Command("wait 1");
		s.Command("PlayerJump");
		Assert.Equal(new Vector3(3, 6, 0), body.velocity);
	}

	[Fact]
	public void HungerAndThirstDrainEveryFourSecondsAndHurtAtZero()
	{
		GameScene s = GameScene.Load(Survival, null);
		Image redFade = GameObject.Find("FadeRed").GetComponent<Image>();
		s.plc.foodCurrent = 51;
		s.plc.waterCurrent = 1;
		s.Command("wait 3.9");
		Assert.Equal(100, s.plc.healthCurrent);
		s.Command("wait 0.2");
		// Four seconds take food 51 → 49 and water 1 → 0, and zero water costs 1 health. barFood
		// shows 49 as 0.49.
		Assert.Equal(new[] { 49, 0, 99 }, new[] { s.plc.foodCurrent, s.plc.waterCurrent, s.plc.healthCurrent });
		Assert.Equal(0.49f, s.plc.barFood.fillAmount, 3);
		Assert.True(redFade.color.a > 0, "the red fade flashes");
		// The water icon's sas is positive while the food icon's stays 0.
		Assert.True(s.plc.inWt.sas > 0, "the water icon flashes");
		Assert.Equal(0, s.plc.inFd.sas);
	}

	[Fact]
	public void LowHealthFlashesTheHealthIconThreeTimes()
	{
		GameScene s = GameScene.Load(Survival, null);
		Image icon = s.plc.inHp.GetComponent<Image>();
		s.plc.healthCurrent = 25;
		Scene.Step();
		// Health 25 sets three flashes with alpha 0. After 1.3 s the count is 0 and alpha is back
		// at 1.
		Assert.Equal(3, s.plc.inHp.sas);
		Assert.Equal(0f, icon.color.a);
		s.Command("wait 1.3");
		Assert.Equal(0, s.plc.inHp.sas);
		Assert.Equal(1f, icon.color.a);
	}

	[Fact]
	public void PassingTheXpThresholdRaisesTheLevel()
	{
		GameScene s = GameScene.Load(Survival, null);
		// XP 501 gives level 2, resets XP to 0 and saves one skill point. The analytics line's
		// double space is part of the expected text.
		s.gm.playerInfo.XP = 501;
		string output = Output(Scene.Step);
		Assert.Equal(2, s.gm.playerInfo.PLEVEL);
		Assert.Equal(0, s.gm.playerInfo.XP);
		Assert.Equal(1, PlayerPrefs.GetInt("AvailableSkillPoints"));
		Assert.Equal(0, s.gm.playerInfo.childAmount);
		Assert.Equal("2", s.plc.counterLEVEL.text);
		Assert.Contains("[analytics] Player reached level  = 2", output);

		// At level 2, 750 XP is not enough and 751 is. Reaching level 3 also sets childAmount to
		// 1.
		s.gm.playerInfo.XP = 750;
		Scene.Step();
		Assert.Equal(2, s.gm.playerInfo.PLEVEL);
		s.gm.playerInfo.XP = 751;
		Scene.Step();
		Assert.Equal(3, s.gm.playerInfo.PLEVEL);
		Assert.Equal(1, s.gm.playerInfo.childAmount);
	}

	[Fact]
	public void InSurvivalTheDeadSheepRespawnsAtTheStartWithHalfItsStats()
	{
		GameScene s = GameScene.Load(Survival, null);
		Image deathFade = s.plc.FadeDeath.GetComponent<Image>();
		// Moving the sheep off the start makes the respawn's return to stPos visible.
		s.player.transform.position = new Vector3(5, 0, 5);
		s.plc.healthCurrent = 0;
		Assert.Contains("[sound] soundDie", Output(Scene.Step));
		Assert.True(s.sheep.IsPlaying("Death"));
		Assert.True(deathFade.enabled);

		// After 1.4 s the sheep is back at the start with 50 health, food and water and 50 to 52
		// energy. The further 3.6 s brings the death analytics line and hides the fade.
		s.Command("wait 1.4");
		Assert.Equal(s.plc.stPos.position, s.player.transform.position);
		Assert.Equal(new[] { 50, 50, 50 }, new[] { s.plc.healthCurrent, s.plc.foodCurrent, s.plc.waterCurrent });
		Assert.InRange(s.plc.energyCurrent, 50, 52);
		Assert.Contains("Player died at level", Output(() => s.Command("wait 3.6")));
		Assert.False(deathFade.enabled);
		Assert.Equal(GameState.Game, s.gm.gameState);
	}

	[Fact]
	public void ReachingTheMissionGoalWinsTheLevel()
	{
		GameScene s = GameScene.Load(Campaign, 1);
		// Campaign level 1 needs five eats. At 4 the info shows 4/5 and play goes on; at 5 the
		// level is won, no GameMenu can be found and LevelCurrent 2 is saved.
		s.plc.currentEat = 4;
		Scene.Step();
		Assert.Equal("Eat 4/5 times", s.plc.TEXTINFO.text);
		Assert.Equal(GameState.Game, s.gm.gameState);

		s.plc.currentEat = 5;
		Scene.Step();
		Assert.Equal(GameState.Win, s.gm.gameState);
		Assert.Null(GameObject.Find("GameMenu"));
		Assert.Equal(2, PlayerPrefs.GetInt("LevelCurrent"));
	}

	[Fact]
	public void DyingInTheCampaignLosesTheLevel()
	{
		GameScene s = GameScene.Load(Campaign, 1);
		// In the campaign, zero health loses the level at once and LevelCurrent stays 1.
		s.plc.healthCurrent = 0;
		Scene.Step();
		Assert.Equal(GameState.Lose, s.gm.gameState);
		Assert.Equal(1, PlayerPrefs.GetInt("LevelCurrent"));
	}
}
