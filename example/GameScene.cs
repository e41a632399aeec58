using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part for the game's scripts: builds, in code, the scene they look up, with the
/// names and inspector fields they use, and plays it from typed commands.
/// The player starts at the origin facing +Z (north), with food 3.5 ahead and a pond 4.5 to the
/// right (+X, east); the bots walk north and south inside an arena of BotBorder walls: the lion, 30 ahead,
/// comes down the player's line, the goat walks away to the west, the boar comes down to the east.
/// </summary>
public class GameScene
{
	public GameManager gm;
	public PlayerController plc;
	public GameObject player;
	public Animation sheep;
	public BotController lion;
	public BotController goat;
	public BotController boar;
	public List<GameObject> food = new List<GameObject>();
	public GameObject water;
	public GameObject farTree;
	public Image[] markers;

	private static readonly string[] playerSounds =
	{
		"soundPlayerAttack", "soundPunch", "soundJump", "soundRespawn", "soundWin", "soundPlayerDamage",
		"soundDie", "soundEat", "soundWater", "soundLvl"
	};

	/// <summary>Puts the saved game's values into PlayerPrefs, builds the scene and plays its first frame.</summary>
	public static GameScene Load(int? gameMode, int? levelCurrent)
	{
		// Each load starts from an empty scene and empty PlayerPrefs, so nothing from an earlier
		// load carries over.
		Scene.Reset();
		PlayerPrefs.DeleteAll();
		// A null argument leaves its key unset, and the game's own default applies: mission 1 in
		// mode 0 when nothing is saved.
		if (gameMode != null)
		{
			PlayerPrefs.SetInt("GameMode", gameMode.Value);
		}
		if (levelCurrent != null)
		{
			PlayerPrefs.SetInt("LevelCurrent", levelCurrent.Value);
		}
		GameScene scene = new GameScene();
		scene.Build();
		// One frame is played before returning, so the caller gets a level already started, with
		// the player at stPos, full stats and the mission text set.
		Scene.Step();
		return scene;
	}

	private static GameObject Make(string name, Vector3 position, Transform parent = null, string tag = "Untagged")
	{
		GameObject g = new GameObject(name) { tag = tag };
		g.transform.localPosition = position;
		g.transform.SetParent(parent);
		return g;
	}

	private static GameObject Box(GameObject g, Vector3 size, bool isTrigger)
	{
		BoxCollider box = g.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = isTrigger;
		return g;
	}

	private static Animation Clips(GameObject g, params string[] clips)
	{
		Animation anim = g.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			anim.AddClip(clip);
		}
		return anim;
	}

	private static Image Hud(string name)
	{
		return Make(name, Vector3.zero).AddComponent<Image>();
	}

	private static fadeStats Icon(string name)
	{
		GameObject g = Make(name, Vector3.zero);
		g.AddComponent<Image>();
		return g.AddComponent<fadeStats>();
	}

	private static FadeRed Fade(string name, float intensity, float speed, Color color)
	{
		GameObject g = Make(name, Vector3.zero);
		g.AddComponent<Image>().color = color;
		FadeRed fade = g.AddComponent<FadeRed>();
		fade.intensity = intensity;
		fade.speed = speed;
		return fade;
	}

	private void Build()
	{
		// Sounds are found by these object names, so they must match the names the scripts play.
		foreach (string sound in playerSounds)
		{
			Make(sound, Vector3.zero).AddComponent<AudioSource>();
		}
		Make("Camera", new Vector3(0, 5, -8));

		GameObject stPos = Make("stPos", Vector3.zero);
		// The level start moves the player to stPos at the origin, so this z of -3 does not
		// outlast the first frame.
		player = Make("Player", new Vector3(0, 0, -3), null, "Player");
		player.AddComponent<Rigidbody>();
		sheep = Clips(Make("sheep", Vector3.zero, player.transform), "stand", "Idle", "Run", "Death", "NONE");
		sheep.AddClip("Eat", 1f);
		sheep.AddClip("Attack", 1f);
		// Centred 1.2 ahead and 1.2 deep, the front trigger covers 0.6 to 1.8 ahead of the sheep.
		// From z 2 it overlaps the food at 3.5, whose box runs 3.2 to 3.8, and from the origin it
		// does not. The back trigger mirrors it behind.
		PlayerTriggerCollider front = Box(Make("PTC", new Vector3(0, 0.5f, 1.2f), player.transform), new Vector3(1, 1, 1.2f), true).AddComponent<PlayerTriggerCollider>();
		PlayerTriggerCollider back = Box(Make("PTCBack", new Vector3(0, 0.5f, -1.2f), player.transform), new Vector3(1, 1, 1.2f), true).AddComponent<PlayerTriggerCollider>();
		Optimizer optimizer = player.AddComponent<Optimizer>();
		optimizer.on = true;
		// 3600 is 60 squared, so Tree objects more than 60 away are switched off. The tree at z
		// -100 goes dark, and the three about 8.5 away stay on.
		optimizer.sqrDist = 3600;
		optimizer.steps = 1;
		optimizer.gtag = "Tree";

		GameObject manager = Make("GameManager", Vector3.zero);
		gm = manager.AddComponent<GameManager>();
		gm.PL = player;
		plc = manager.AddComponent<PlayerController>();
		manager.AddComponent<MissionManager>();
		plc.player = player;
		plc.runSpeed = 1;
		plc.speedFocus = 1;
		plc.turnSpeed = 1.5f;
		plc.attackSpeed = 4;
		plc.healthMax = 100;
		plc.energyMax = 100;
		plc.foodMax = 100;
		plc.waterMax = 100;
		// The tests' numbers follow from these values, such as the plain attack's loss of 10 and a
		// heal giving back half of healthMax 100.
		plc.Damage = 10;
		plc.jumpSpeed = 3;
		plc.stayAnims = new[] { "stand" };
		plc.trForward = Make("trForward", new Vector3(0, 0, 1), player.transform).transform;
		plc.trCenter = Make("trCenter", new Vector3(0, 0.5f, 0), player.transform).transform;
		// A jump's velocity is jumpSpeed times this offset, turned with the sheep: 3 × (0, 2, 1)
		// gives (0, 6, 3).
		plc.trJump = Make("trJump", new Vector3(0, 2, 1), player.transform).transform;
		plc.stPos = stPos.transform;
		plc.PTC = front;
		plc.PTCBack = back;
		// Status reads each bar's fillAmount, the stat over its maximum, so food at 49 of 100
		// shows 0.49.
		plc.barHealth = Hud("barHealth");
		plc.barEnergy = Hud("barEnergy");
		plc.barFood = Hud("barFood");
		plc.barWater = Hud("barWater");
		plc.counterLEVEL = Make("counterLEVEL", Vector3.zero).AddComponent<Text>();
		plc.TEXTMISS = Make("TEXTMISS", Vector3.zero).AddComponent<Text>();
		plc.TEXTINFO = Make("TEXTINFO", Vector3.zero).AddComponent<Text>();
		plc.btnFood = Make("btnFood", Vector3.zero);
		plc.btnFood.AddComponent<Button>();
		plc.inHp = Icon("iconHealth");
		plc.ibEn = Icon("iconEnergy");
		plc.inFd = Icon("iconFood");
		plc.inWt = Icon("iconWater");
		// This starts fully transparent, and its alpha rises when the player is hurt.
		Fade("FadeRed", 0.5f, 1f, new Color(1, 0, 0, 0));
		FadeRed death = Fade("FadeDeath", 1f, 0.3f, new Color(0, 0, 0, 0));
		// This stays hidden until the sheep dies, and the respawn hides it again.
		death.GetComponent<Image>().enabled = false;
		plc.FadeDeath = death.gameObject;
		// Its alpha is 0.1 while the joystick is held and 0 once it is released.
		Make("SingleJoyBack", Vector3.zero).AddComponent<GUITexture>();
		// Winning a level removes this object.
		Make("GameMenu", Vector3.zero);

		// The arena's walls, on layer 12, which the player's triggers ignore.
		foreach ((Vector3 at, Vector3 size) in new[]
		{
			(new Vector3(0, 0, -30), new Vector3(82, 4, 1)), (new Vector3(0, 0, 70), new Vector3(82, 4, 1)),
			(new Vector3(-40, 0, 20), new Vector3(1, 4, 102)), (new Vector3(40, 0, 20), new Vector3(1, 4, 102))
		})
		{
			// A bot touching a BotBorder turns back and stops being aggressive. The end walls span
			// x -41 to 41, past the side walls at ±40, and the side walls span z -31 to 71, so the
			// corners are closed.
			GameObject wall = Make("BotBorder", at, null, "BotBorder");
			wall.layer = 12;
			Box(wall, size, true);
		}
		lion = Bot("Lion", BotType.LION, new Vector3(0, 0, 30), 180, 30, 10, true);
		goat = Bot("Goat", BotType.GOAT, new Vector3(-5, 0, 20), 0, 20, 6, false);
		boar = Bot("Boar", BotType.BOAR, new Vector3(5, 0, 25), 180, 25, 6, false);

		GameObject radar = Make("Radar", Vector3.zero);
		Radar r = radar.AddComponent<Radar>();
		markers = Enumerable.Range(0, 3).Select(i => Make("marker" + i, Vector3.zero, radar.transform).AddComponent<Image>()).ToArray();
		r.gr = markers.Select(m => m.gameObject).ToArray();

		for (int i = 0; i < 6; i++)
		{
			// i % 2 * 0.2 - 0.1 alternates x between -0.1 and 0.1, so the six items sit in two
			// stacks at z 3.5.
			GameObject item = Make("Food", new Vector3(i % 2 * 0.2f - 0.1f, 0, 3.5f), null, "food");
			Clips(item);
			// A food item is a one-hit BotController whose attack, damage and death sounds are all
			// the eating sound.
			BotController bc = Box(item, new Vector3(0.6f, 0.6f, 0.6f), true).AddComponent<BotController>();
			bc.healthMax = 1;
			bc.strSndAttack = bc.strSndDamage = bc.strSndDeath = "soundEat";
			bc.anim = item.GetComponent<Animation>();
			food.Add(item);
		}
		// The box spans x 4.5 to 7.5, so a sheep at x 3 facing east reaches it with its front
		// trigger, which covers 3.6 to 4.8.
		water = Make("Pond", new Vector3(6, 0, 0), null, "water");
		Box(water, new Vector3(3, 1, 4), true);

		foreach (Vector3 at in new[] { new Vector3(-6, 0, 6), new Vector3(6, 0, -6), new Vector3(-6, 0, -6), new Vector3(0, 0, -100) })
		{
			// farTree ends as the last tree made, the one at z -100.
			farTree = Make("Tree", at, null, "Tree");
		}

		GameObject flurry = GameObject.Prefab("LANRIDORFlurry");
		flurry.AddComponent<LANRIDORFlurry>();
		Make("Init", Vector3.zero).AddComponent<Init>().prefs = new[] { flurry };
	}

	private BotController Bot(string kind, BotType type, Vector3 at, float yaw, float health, float follow, bool agressive)
	{
		GameObject g = Make(kind, at, null, "Animal");
		// Yaw 180 faces south (-Z) and yaw 0 faces north (+Z).
		g.transform.rotation = Quaternion.Euler(0, yaw, 0);
		Animation anim = Clips(g, "Idle", "Walk", "Run", "Death", "Attack");
		// Unlike the walls, food and pond, a bot's box is solid rather than a trigger.
		BotController bc = Box(g, new Vector3(1, 1, 1.5f), false).AddComponent<BotController>();
		bc.botType = type;
		bc.anim = anim;
		bc.healthMax = health;
		bc.distToFollow = follow;
		// With a reach of 2.5, a lion standing 2 from the sheep bites.
		bc.distToAttack = 2.5f;
		bc.speedAnimal = 0.5f;
		bc.agressive = agressive;
		// kind goes into the sound names as given, so "Lion" makes "soundLionAttack".
		bc.strSndAttack = "sound" + kind + "Attack";
		bc.strSndDamage = "sound" + kind + "Damage";
		bc.strSndDeath = "sound" + kind + "Death";
		foreach (string sound in new[] { bc.strSndAttack, bc.strSndDamage, bc.strSndDeath })
		{
			Make(sound, Vector3.zero).AddComponent<AudioSource>();
		}
		GameObject bar = Make("HealthBar", new Vector3(0, 2, 0), g.transform);
		HealthIndicator hi = bar.AddComponent<HealthIndicator>();
		hi.botc = bc;
		hi.ind = Make("ind", Vector3.zero, bar.transform).transform;
		hi.indb = Make("indb", Vector3.zero, bar.transform).transform;
		return bc;
	}

	/// <summary>Runs one typed command and answers with the status line.</summary>
	public string Command(string line)
	{
		// Runs of spaces are dropped, and a blank line has no words, so it is answered as unknown.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 3 && words[0] == "joy")
		{
			// The axes keep these values until the next joy command. The invariant culture parses
			// "0.5" alike on every locale, and a malformed number throws.
			Input.SetAxis("Horizontal", float.Parse(words[1], CultureInfo.InvariantCulture));
			Input.SetAxis("Vertical", float.Parse(words[2], CultureInfo.InvariantCulture));
		}
		else if (words.Length == 2 && words[0] == "wait")
		{
			Scene.Play(float.Parse(words[1], CultureInfo.InvariantCulture));
		}
		else if (words.Length == 1 && Button(words[0]) is Action press)
		{
			// A button's click is handled within a frame.
			press();
			Scene.Step();
		}
		else
		{
			return "unknown command: " + line;
		}
		return Status();
	}

	private Action Button(string name)
	{
		// Any other name gives null, which the caller answers as an unknown command.
		switch (name)
		{
			case "PlayerRun": return plc.PlayerRun;
			case "SpellHeal": return plc.SpellHeal;
			case "PlayerAttack": return plc.PlayerAttack;
			case "PlayerRunAttack": return plc.PlayerRunAttack;
			case "SpellSwipe": return plc.SpellSwipe;
			case "SpellBeckAttack": return plc.SpellBeckAttack;
			case "PlayerFood": return plc.PlayerFood;
			case "PlayerJump": return plc.PlayerJump;
			default: return null;
		}
	}

	/// <summary>One line read from the HUD, the player and the game state.</summary>
	public string Status()
	{
		string clip = "none";
		if (sheep != null)
		{
			// This reports the first playing clip in the Animation's own order.
			clip = sheep.Cast<AnimationState>().Select(s => s.name).FirstOrDefault(sheep.IsPlaying) ?? "none";
		}
		Vector3 p = player.transform.position;
		return string.Format(CultureInfo.InvariantCulture,
			"health {0:F2} energy {1:F2} food {2:F2} water {3:F2} | level {4} | mission \"{5}\" | info \"{6}\" | pos {7:F1} {8:F1} {9:F1} heading {10:F0} | anim {11} | {12}",
			plc.barHealth.fillAmount, plc.barEnergy.fillAmount, plc.barFood.fillAmount, plc.barWater.fillAmount,
			plc.counterLEVEL.text, plc.TEXTMISS.text, plc.TEXTINFO.text, p.x, p.y, p.z,
			player.transform.rotation.eulerAngles.y, clip, gm.gameState);
	}
}
