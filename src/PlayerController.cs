/*
 * Controls the player character from a joystick value held on GameManager (gm.JoyPos) and from
 * public action methods that start timed actions. FixedUpdate runs UpdateMovement, which sets
 * runSpeed from energy, rotates and translates the player, and regenerates or drains energy.
 * Update clamps stats, fills the four bars and starts the death sequence; only in the Game state
 * does it then run UpdateStats, AnimUpdate, AnimalEvents and UpdateMissionCheck, in that order.
 * Actions share the countdowns eatf, attackf, attackfBack and jumpf with AnimUpdate, which
 * decrements them and maps animstate to clips, while PTC and PTCBack report what lies in front and
 * behind. Awake must run before Start, since it assigns gm and loads the player data that Start
 * reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Set when the death sequence starts and cleared at the end of death(), so Update starts only
    /// one coroutine per death even while health stays at zero for several frames.
    /// </summary>
    private bool oneDeath = false;

	public GameObject player;
	public float runSpeed;
	/// <summary>
	/// Multiplies every movement band in MovePlayer; PlayerRun sets it to 2 and Update puts it back
	/// to 1 once speedTimer has run out.
	/// </summary>
	public float speedFocus;
	public float turnSpeed;
	public float attackSpeed;
    public Transform trForward;
    public Transform trCenter;
  
    /// <summary>
    /// Seconds left of the PlayerRun boost, counted down in Update.
    /// </summary>
    public float speedTimer;
	public int healthMax;
	public int healthCurrent;
	public int energyMax;
	public int energyCurrent;
    public int foodMax;
    public int foodCurrent;
    public int waterMax;
    public int waterCurrent;
    /// <summary>
    /// Last health value Update saw; while health is at or below a quarter of max, each drop below
    /// it sets inHp.sas to 3 once, and hpCheck then follows the new value.
    /// </summary>
    private int hpCheck;
    public int Damage;
	public Image barHealth;
	public Image barEnergy;
    public Image barFood;
    public Image barWater;
	public Text counterLEVEL;
	/// <summary>
	/// PTC is the front trigger used for attacks, eating and drinking; PTCBack is the rear trigger,
	/// used only by SpellBeckAttack.
	/// </summary>
	public PlayerTriggerCollider PTC;
    public PlayerTriggerCollider PTCBack;
	public GameObject btnFood;
	public Animation anim;
	public int animstate;
    public Text TEXTMISS;
    public Text TEXTINFO;
    /// <summary>
    /// Scale of trForward captured in Awake; UpdateStats restores it every frame and squashes its z
    /// to 0.01 for one frame each second.
    /// </summary>
    private Vector3 trforlocalscale;

	/// <summary>
	/// Taken from this GameObject in Awake; every method that reads the joystick, the game state or
	/// playerInfo depends on it.
	/// </summary>
	private GameManager gm;
	/// <summary>
	/// The inspector value of runSpeed captured in Awake, used by UpdateMovement as the base that
	/// the energy bonus is added to.
	/// </summary>
	private float maxspeed;
	/// <summary>
	/// eatf counts down from eattimer (2, set in Awake) at 16 times real time, so an eat lasts 2 /
	/// 16 = 0.125 s; attackf and attackfBack count down from attacktimer (0.8) in real seconds. Any
	/// nonzero eatf or attackf blocks movement, eating and most attacks.
	/// </summary>
	private float eattimer;
	private float eatf;
	private float attacktimer;
	private float attackf;
    private float attackfBack;
	/// <summary>
	/// Seconds accumulated toward the next energy change in UpdateMovement.
	/// </summary>
	private float tenergy;
	private bool swimbool;
	/// <summary>
	/// t counts toward the 4 s food and water drain; trft counts toward the once-a-second trForward
	/// pulse.
	/// </summary>
	private float t;
    private float trft;
    private float oot;

    /// <summary>
    /// Counts down from jumptimer while isJump is set; AnimUpdate ends the jump when it drops below
    /// zero.
    /// </summary>
    private float jumpf;
    /// <summary>
    /// Overwritten with 0.8 in Awake.
    /// </summary>
    public float jumptimer;
    public bool inair;

    public Transform trJump;
    public float jumpSpeed;

    /// <summary>
    /// UpdateStats sets sas to 3 on inFd and inWt when food or water is empty; Update does the same
    /// on inHp for low health.
    /// </summary>
    public fadeStats inHp;
    public fadeStats ibEn;
    public fadeStats inFd;
    public fadeStats inWt;

    /// <summary>
    /// Filled in Awake with every object tagged Animal; Radar pairs its entries by index with its
    /// markers.
    /// </summary>
    public GameObject[] animals;

    public Button btnHeal;
    public Button btnSwipe;
    public Button btnBeckAttack;
    public Transform stPos;
    public GBNHZshow lanridor;

    /// <summary>
    /// Mission counters read by UpdateMissionCheck; in this class only currentEat (in AnimalEvents)
    /// and currentLevel (in UpdateStats) are incremented.
    /// </summary>
    public int currentLion;
    public int currentEat;
    public int currentLevel;
    public int currentHair;
    public int currentGoat;
    public int currentColor;
    public int currentHorse;
    public int currentChild;
    public int currentFox;
    public int currentBoar;

    private Rigidbody rbpl;

    /// <summary>
    /// Finds the object by name on every call and plays its AudioSource, so each sound name used
    /// here must belong to an active scene object that has an AudioSource.
    /// </summary>
    public void SoundPlay(string s)
    {
        GameObject.Find(s).GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// XP and player level live in gm.playerInfo; these accessors read and write it directly, so gm
    /// must already be set by Awake.
    /// </summary>
    public int GetXP()
    {
        return gm.playerInfo.XP;
    }

    public void SetXP(int x)
    {
        gm.playerInfo.XP = x;
    }

    public int GetPLEVEL()
    {
        return gm.playerInfo.PLEVEL;
    }

    public void SetPLEVEL(int x)
    {
        gm.playerInfo.PLEVEL = x;
    }

    /// <summary>
    /// Costs 10 energy and 5 water and doubles movement speed for 5 s; with too little of either,
    /// nothing happens. Calling it while the boost is active charges again and restarts the 5 s.
    /// </summary>
    public void PlayerRun()
    {
        if(energyCurrent >= 10 && waterCurrent >= 5)
        {
            energyCurrent -= 10;
            waterCurrent -= 5;
            speedFocus = 2f;
            speedTimer = 5f;
        }
    }

    /// <summary>
    /// Needs 80 energy and 30 water; restores half of healthMax using integer division (healthMax
    /// 101 gives 50) and clamps the result at healthMax.
    /// </summary>
    public void SpellHeal()
    {
        if(energyCurrent >= 80 && waterCurrent >= 30)
        {
            healthCurrent += (healthMax / 2);
            energyCurrent -= 80;
            waterCurrent -= 30;

            if (energyCurrent < 0) 
            {
                energyCurrent = 0;
            }

            if (healthCurrent > healthMax) 
            {
                healthCurrent = healthMax;
            }
        }
    }

    /// <summary>
    /// Rear attack: hits whatever PTCBack reports for Damage × 2 × dmg_multiplier and costs 25
    /// energy and 15 water. It is refused while eating or during a front attack.
    /// </summary>
    public void SpellBeckAttack()
    {
        if (eatf == 0 && attackf == 0 && energyCurrent >= 25 && waterCurrent >= 15)
        {
            SoundPlay("soundPlayerAttack");
            energyCurrent -= 25;
            waterCurrent -= 15;

            if (energyCurrent < 0) {
                energyCurrent = 0;
            }
            // attackfBack keeps AnimUpdate on animstate 6 until it runs out. Damage is dealt in
            // this call, not when the clip lands; with attacktimer at 0.8 the 0.2 check passes, so
            // the tag decides.
            attackfBack = attacktimer;
            if (attackfBack > 0.2 && PTCBack.coltag == "Animal")
            {
                if (PTCBack.colobj != null)
                {
                    PTCBack.colobj.GetComponent<BotController>().healthCurrent -= (Damage * 2) * dmg_multiplier;
                }
                SoundPlay("soundPunch");
            }

            animstate = 6;
        }
    }

    /// <summary>
    /// Costs 45 energy and 40 water for a front hit of Damage × 2 × dmg_multiplier, then lunges
    /// forward at attackSpeed; refused while eating or attacking.
    /// </summary>
    public void SpellSwipe()
    {
        if (energyCurrent >= 45 && waterCurrent >= 40 && eatf == 0 && attackf == 0)
        {
            waterCurrent -= 40;
            SoundPlay("soundPlayerAttack");
            energyCurrent -= 45;

            if (energyCurrent < 0)
            {
                energyCurrent = 0;
            }
            attackf = attacktimer;
            if (attackf > 0.2 && PTC.coltag == "Animal")
            {
                if (PTC.colobj != null)
                {
                    PTC.colobj.GetComponent<BotController>().healthCurrent -= (Damage * 2) * dmg_multiplier;
                }
                SoundPlay("soundPunch");
            }

            animstate = 4;
            // Setting velocity directly replaces the rigidbody's current motion, including any
            // vertical speed, with the lunge.
            player.GetComponent<Rigidbody>().velocity = player.transform.forward * attackSpeed;
        }
    }

    /// <summary>
    /// Yaws the player by JoyPos.x × turnSpeed × 2 degrees per call, and since it is called from
    /// FixedUpdate this is per physics step: x 1 and turnSpeed 1 at 50 steps per second turn 100° a
    /// second. The animation is chosen only when not eating or attacking and the stick is nearly
    /// level vertically; |x| of 0.6 or more plays the run clip (state 5), less plays idle (state
    /// 0).
    /// </summary>
    public void RotatePlayer()
    {
        if(eatf == 0 && attackf == 0 && Mathf.Abs(gm.JoyPos.y) < 0.1f)
        {
            if (Mathf.Abs(gm.JoyPos.x) < 0.6f)
            {
                animstate = 0;
            }
            else
            {
                animstate = 5;
            }
        }
        player.transform.Rotate(new Vector3(0, gm.JoyPos.x * turnSpeed * 2, 0));
    }

	/// <summary>
	/// Builds one step of forward motion from JoyPos.y in three bands and applies it with
	/// Translate, skipping while eating or attacking. With runSpeed 10, speedFocus 1 and a 0.02 s
	/// step, y 1 gives 10 × 1.5 × 0.02 = 0.3 units, y 0.5 gives 10 × 0.02 × 0.5 / 1.5 ≈ 0.067, and
	/// y −0.6 gives 10 × 0.02 × −0.2 = −0.04, backwards.
	/// </summary>
	public void MovePlayer()
    {

        if (eatf == 0 && attackf == 0)
        {
            vel = Vector3.zero;
            player.GetComponent<Rigidbody>().useGravity = true;
            // A y of exactly 0.8 matches none of the bands, so the step stays zero.
            if (gm.JoyPos.y > 0.8f)
            {
                animstate = 1;
                vel += transform.forward * runSpeed * 3 / 2f * Time.fixedDeltaTime * gm.JoyPos.y * speedFocus;
            }
            else
            if (gm.JoyPos.y < 0.8f && gm.JoyPos.y > 0)
            {
                animstate = 2;
                vel += transform.forward * runSpeed * Time.fixedDeltaTime * gm.JoyPos.y * speedFocus / 1.5f;
            }
            else
            if (gm.JoyPos.y < 0)
            {
                animstate = 5;
                vel += transform.forward * runSpeed * Time.fixedDeltaTime * (gm.JoyPos.y / 3) * speedFocus;
            }
            // Time.deltaTime inside FixedUpdate returns the fixed step, so XPforRun counts seconds
            // spent moving; once it passes 1 s it grants 5 XP and restarts.
            if (vel != Vector3.zero)
            {
                XPforRun += Time.deltaTime;
            }
            if(XPforRun > 1f)
            {
                XPforRun = 0;
                gm.playerInfo.XP += 5;
            }
            player.transform.Translate(vel);
        }
    }

    /// <summary>
    /// Basic front attack: costs 5 energy with no minimum (clamped at zero), deals Damage ×
    /// dmg_multiplier to an Animal in PTC and lunges at attackSpeed.
    /// </summary>
    public void PlayerAttack()
    {
        if (eatf == 0 && attackf == 0)
        {
            SoundPlay("soundPlayerAttack");
            energyCurrent -= 5;

            if (energyCurrent < 0)
            {
                energyCurrent = 0;
            }
            attackf = attacktimer;
            if (attackf > 0.2 && PTC.coltag == "Animal")
            {
                if (PTC.colobj != null)
                {
                    PTC.colobj.GetComponent<BotController>().healthCurrent -= Damage * dmg_multiplier;
                }
                SoundPlay("soundPunch");
            }

            animstate = 4;
            player.GetComponent<Rigidbody>().velocity = player.transform.forward * attackSpeed;
        }
    }

    /// <summary>
    /// Heavier front attack: costs 20 energy with no minimum, deals 4 × Damage × dmg_multiplier and
    /// lunges at three times attackSpeed.
    /// </summary>
    public void PlayerRunAttack()
    {
        if (eatf == 0 && attackf == 0)
        {
            SoundPlay("soundPlayerAttack");
            energyCurrent -= 20;

            if (energyCurrent < 0)
            {
                energyCurrent = 0;
            }
            attackf = attacktimer;
            if (attackf > 0.2 && PTC.coltag == "Animal")
            {
                if (PTC.colobj != null)
                {
                    PTC.colobj.GetComponent<BotController>().healthCurrent -= (4 * Damage) * dmg_multiplier;
                }
                SoundPlay("soundPunch");
            }

            animstate = 4;
            player.GetComponent<Rigidbody>().velocity = player.transform.forward * attackSpeed * 3;
        }
    }

    /// <summary>
    /// Eating can start only while btnFood is visible, which AnimalEvents keeps true while PTC
    /// touches food or water; AnimalEvents applies the effect while eatf stays above 0.2.
    /// </summary>
    public void PlayerFood()
    {
        if (btnFood.activeSelf && eatf == 0 && attackf == 0)
        {
            animstate = 3;
            eatf = eattimer;
        }
    }

    bool isJump;
    public void PlayerJump()
    {
        // A jump can start only once the last one has ended, when AnimUpdate clears isJump.
        if (!isJump)
        {
            isJump = true;
            // jumpf starts at jumptimer (0.8), so a new jump is possible 0.8 s after the last one
            // began.
            jumpf = jumptimer;
            SoundPlay("soundJump");
            // The launch velocity is the offset from the player to trJump scaled by jumpSpeed, so
            // both direction and strength come from where trJump sits relative to the player.
            player.GetComponent<Rigidbody>().velocity = (trJump.position - player.transform.position) * jumpSpeed;

            if (isJump)
            {
                animstate = 7;
            }
        }
    }

    /// <summary>
    /// Scale the energy bonus to run speed in UpdateMovement and all damage the player deals.
    /// </summary>
    public float runSpeed_multiplier = 1.0f;
    public float dmg_multiplier = 1.0f;

    /// <summary>
    /// Shows the mission for the current level in mode 0 and SURVIVE in any other mode; levels
    /// outside 1 to 20 leave TEXTMISS unchanged. These goals must match the checks in
    /// UpdateMissionCheck.
    /// </summary>
    void Start()
    {
        if(gm.playerInfo.GameMode == 0)
        {
            if(gm.playerInfo.LevelCurrent == 1)
            {
                TEXTMISS.text = "Eat 5 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 2)
            {
                TEXTMISS.text = "Kill 1 lion";
            }
            else
            if (gm.playerInfo.LevelCurrent == 3)
            {
                TEXTMISS.text = "Kill 1 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 4)
            {
                TEXTMISS.text = "Kill 1 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 5)
            {
                TEXTMISS.text = "Eat 10 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 6)
            {
                TEXTMISS.text = "Kill 3 lion";
            }
            else
            if (gm.playerInfo.LevelCurrent == 7)
            {
                TEXTMISS.text = "Kill 3 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 8)
            {
                TEXTMISS.text = "Kill 3 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 9)
            {
                TEXTMISS.text = "Eat 20 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 10)
            {
                TEXTMISS.text = "Eat 50 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 11)
            {
                TEXTMISS.text = "Kill 5 lion";
            }
            else
            if (gm.playerInfo.LevelCurrent == 12)
            {
                TEXTMISS.text = "Kill 5 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 13)
            {
                TEXTMISS.text = "Kill 5 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 14)
            {
                TEXTMISS.text = "Get a new level";
            }
            else
            if (gm.playerInfo.LevelCurrent == 15)
            {
                TEXTMISS.text = "Get a new level";
            }
            else
            if (gm.playerInfo.LevelCurrent == 16)
            {
                TEXTMISS.text = "Eat 75 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 17)
            {
                TEXTMISS.text = "Kill 10 lion";
            }
            else
            if (gm.playerInfo.LevelCurrent == 18)
            {
                TEXTMISS.text = "Kill 10 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 19)
            {
                TEXTMISS.text = "Kill 10 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 20)
            {
                TEXTMISS.text = "Eat 100 times";
            }
        }
        else
        {
            TEXTMISS.text = "SURVIVE";
        }
    }

    /// <summary>
    /// Called each Game frame after AnimUpdate. While PTC touches a food or water object it shows
    /// btnFood, and once PlayerFood has set eatf and eatf is still above 0.2, the meal is applied.
    /// Any other contact, or a cleared object, hides the button and re-enables PTC's BoxCollider.
    /// </summary>
    public void AnimalEvents()
    {
        if(PTC.coltag == "food" || PTC.coltag == "water")
        {
            if(PTC.colobj != null)
            {
                btnFood.SetActive(true);
                ColliderCheck = true;
                // With eatf falling from 2 at 16 times real time, this window lasts (2 − 0.2) / 16
                // ≈ 0.11 s, several frames.
                if (eatf > 0.2f)
                {
                    EatfCheck = true;
                    // Food is applied in a single frame: the item is destroyed, eatf is reset to 0
                    // and PTC is cleared, so the same item cannot be eaten twice. Stats may pass
                    // their max here until Update clamps them on the next frame.
                    if (PTC.coltag == "food")
                    {
                        DestroyCheck = true;
                        currentEat++;
                        foodCurrent += 10;
                        healthCurrent += 8;
                        energyCurrent += 3;
                        waterCurrent += 5;
                        gm.playerInfo.XP += 20;
                        Destroy(PTC.colobj);
                        SoundPlay("soundEat");
                        eatf = 0;
                        PTC.colobj = null;
                        PTC.coltag = null;
                    }
                    else 

                    if(PTC.coltag == "water")
                    {
                        // Water is applied on every frame of the window while water is below max,
                        // so one drink at 60 fps gives about 6 to 7 sips of +5 water, +1 health
                        // and +1 energy; a full tank ends the drink and clears PTC.
                        if (waterCurrent < waterMax)
                        {
                            waterCurrent += 5;
                            healthCurrent += 1;
                            energyCurrent += 1;
                            SoundPlay("soundWater");
                        }
                        else
                        {
                            eatf = 0;
                            PTC.colobj = null;
                            PTC.coltag = null;
                        }
                    }    
            
                    btnFood.SetActive(false);
                    PTC.GetComponent<BoxCollider>().enabled = true;
                }
            }
            else
            {
                PTC.GetComponent<BoxCollider>().enabled = true;
                btnFood.SetActive(false);
            }
        }
        else
        {
            PTC.GetComponent<BoxCollider>().enabled = true;
            btnFood.SetActive(false);
        }
    }
    int txt;
    bool ColliderCheck, EatfCheck, DestroyCheck;
    /// <summary>
    /// Called every Game frame. The countdowns are stepped first, and their order sets priority: an
    /// active attack forces animstate 4, an active back attack then 6, and an active jump then 7.
    /// All clip speeds reset to 1 before a state raises them (1.3 running, 2.5 eating, 2
    /// attacking).
    /// </summary>
    public void AnimUpdate()
    {
        eatf -= Time.deltaTime * 16;
        if (eatf < 0)
        {
            eatf = 0;
        }

        attackf -= Time.deltaTime;
        if (attackf < 0)
        {
            attackf = 0;
        }else
        {
            animstate = 4;
        }

        attackfBack -= Time.deltaTime;
        if (attackfBack < 0)
        {
            attackfBack = 0;
        }
        else
        {
            animstate = 6;
        }

        foreach (AnimationState state in anim)
        {
            state.speed = 1f;
        }
            if (isJump)
        {
            jumpf -= Time.deltaTime;
            animstate = 7;
            if (jumpf < 0)
            {
                jumpf = 0;
                isJump = false;
            }
        }


        // Clips are chosen only while alive; at zero health only state 12, set by Update when
        // death starts, plays Death, and any other state leaves the current clip alone.
        if (healthCurrent > 0)
        {
            if (animstate == 0)
            {
                if (!anim.IsPlaying("Eat") && !anim.IsPlaying("stand"))
                {
                    // Cross-fades to a random idle clip on any frame where neither Eat nor stand
                    // is playing; stayAnims must hold at least one clip name.
                    anim.CrossFade(stayAnims[UnityEngine.Random.Range(0, stayAnims.Length)]);
                }
            }
            else
            if (animstate == 1)
            {
                anim.CrossFade("Run");
                foreach (AnimationState state in anim)
                {
                    state.speed = 1.3f;
                }
            }
            else
            if (animstate == 2)
            {
                anim.CrossFade("Run");
            }
            else
            if (animstate == 3)
            {
                foreach (AnimationState state in anim)
                {
                    state.speed = 2.5f;
                }
                anim.CrossFade("Eat");
            }
            else
            if (animstate == 10)
            {
                anim.CrossFade("NONE");
            }
            else
            if (animstate == 4)
            {
                foreach (AnimationState state in anim)
                {
                    state.speed = 2f;
                }
                anim.CrossFade("Attack");
            }
            else
            if (animstate == 5)
            {
                anim.Play("Run");
            }
            else
            if(animstate == 6)
            {
                anim.CrossFade("Attack");
            }else
            if (animstate == 7)
            {
                anim.Play("Idle");
            }
        }
        else
        if (animstate == 12)
        {
            anim.Play("Death");
        }
    }

	/// <summary>
	/// Public entry that runs one stats tick outside Update, including the time-based counters.
	/// </summary>
	public void UpdateStatsNow()
    {
        UpdateStats();
    }

	/// <summary>
	/// Per-frame bookkeeping: the trForward pulse, the level-up check and the 4 s food and water
	/// drain, ending with a refresh of the level counter text.
	/// </summary>
	void UpdateStats()
    {
        trForward.localScale = trforlocalscale;
        trft += Time.deltaTime;
        if(trft > 1)
        {
            trft = 0;
            trForward.localScale = new Vector3(trforlocalscale.x, trforlocalscale.y, 0.01f);
        }


        // Level-up needs strictly more than 250 + PLEVEL × 250 XP, e.g. more than 500 at level 1
        // and more than 750 at level 2; XP then resets to 0, so any excess is lost. Each level
        // adds one point to the AvailableSkillPoints preference, and levels divisible by 3 add a
        // child.
        if (gm.playerInfo.XP > 250 + gm.playerInfo.PLEVEL * 250)
        {
            SoundPlay("soundLvl");
            PlayerPrefs.SetInt("AvailableSkillPoints", PlayerPrefs.GetInt("AvailableSkillPoints") + 1);
            gm.playerInfo.PLEVEL += 1;
            // FindObjectOfType needs a LANRIDORFlurry in the scene whenever a level is gained.
            LANRIDORFlurry flurry = FindObjectOfType<LANRIDORFlurry>();
            flurry.pSetEventKeyVal("Player reached level ", gm.playerInfo.PLEVEL.ToString());
            if (gm.playerInfo.PLEVEL % 3 == 0)
            {
                gm.playerInfo.childAmount++;
            }
            currentLevel++;
            gm.playerInfo.XP = 0;
        }
        // Every 4 s food drops by 2 and water by 1; each that reaches zero costs 1 health and
        // flashes the red fade, so with both empty health falls by 2 every 4 s. With foodMax 100,
        // full food lasts 200 s.
        t += Time.deltaTime;
        if (t > 4)
        {
            t = 0;
            foodCurrent-=2;
            if (foodCurrent <= 0)
            {
                healthCurrent--;
                inFd.sas = 3;
                GameObject.Find("FadeRed").GetComponent<FadeRed>().StartFade();
                foodCurrent = 0;
            }
            waterCurrent--;
            if (waterCurrent <= 0)
            {
                healthCurrent--;
                inWt.sas = 3;
                GameObject.Find("FadeRed").GetComponent<FadeRed>().StartFade();
                waterCurrent = 0;
            }
        }
        counterLEVEL.text = gm.playerInfo.PLEVEL.ToString();
        
    }

    /// <summary>
    /// Runs each physics step in the Game state. runSpeed is rebuilt from the integer energy
    /// percentage: energy 50 of 100 gives 50 × runSpeed_multiplier / 20 = 2.5 on top of maxspeed,
    /// and full energy gives 5.
    /// </summary>
    void UpdateMovement()
    {
        runSpeed = (energyCurrent * 100 / energyMax) * runSpeed_multiplier / 20f + maxspeed;

        // Both branches call RotatePlayer, so any nonzero horizontal input rotates.
        if (gm.JoyPos.x < 0)
        {
            RotatePlayer();
        }
        else
        if (gm.JoyPos.x > 0)
        {
            RotatePlayer();
        }
        // The joystick backdrop is invisible when the stick is centered and faint (alpha 0.1)
        // otherwise; an object named SingleJoyBack with a GUITexture must exist.
        if(gm.JoyPos.x == 0f && gm.JoyPos.y == 0f)
        {
            GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color = new Color(1f,1f,1f,0);

        }
        else
        {
            GameObject.Find("SingleJoyBack").GetComponent<GUITexture>().color = new Color(1f, 1f, 1f, 0.1f);

        }
        MovePlayer();
        // Runs after MovePlayer, so a centered stick ends in idle even if RotatePlayer chose
        // otherwise, except while eating.
        if (gm.JoyPos.y == 0 && gm.JoyPos.x == 0 && eatf == 0)
        {
            animstate = 0;
        }
        // Resting with the stick centered regains 2 energy each 0.15 s, about 13 a second, and
        // pushing forward past 0.5 costs 1 a second. In between, tenergy keeps growing without
        // reset, so the first tick after returning to rest or to a push fires at once.
        tenergy += Time.deltaTime;
        if (gm.JoyPos.y == 0f && gm.JoyPos.x == 0f)
        {
            if (tenergy > 0.15f)
            {
                tenergy = 0;
                energyCurrent += 2;
                if (energyCurrent >= energyMax)
                {
                    energyCurrent = energyMax;
                }
            }
        }
        else if (gm.JoyPos.y > 0.5f)
        {
            if (tenergy > 1f)
            {
                tenergy = 0;
                energyCurrent -= 1;
                if (energyCurrent <= 0)
                {
                    energyCurrent = 0;
                }
            }
        }
    }

    void UpdateDebug()
    {
    }

	/// <summary>
	/// Places the player at stPos and caches components and timers before any Start runs. gm must
	/// be fetched before LoadPlayerData, and stats are filled to max after loading; the Animation
	/// is taken from an object named sheep.
	/// </summary>
	void Awake()
	{
        player.transform.position = stPos.position;
        player.transform.rotation = stPos.rotation;


        jumptimer = 0.8f;
        maxspeed = runSpeed;
        trforlocalscale = trForward.localScale;
        animals = GameObject.FindGameObjectsWithTag("Animal");
        player.GetComponent<Rigidbody>().useGravity = true;
		gm = GetComponent<GameManager> ();
		anim = GameObject.Find ("sheep").GetComponent<Animation> ();

        rbpl = player.GetComponent<Rigidbody>();
		animstate = 0;
		eattimer = 2f;
        attacktimer = 0.8f;
		gm.LoadPlayerData ();
		healthCurrent = healthMax;
		energyCurrent = energyMax;
        foodCurrent = foodMax;
        waterCurrent = waterMax;

        // PLEVEL below 1 is raised to 1, so the first level-up needs more than 500 XP.
        if (gm.playerInfo.PLEVEL <= 1)
        {
            gm.playerInfo.PLEVEL = 1;
        }

        if(healthCurrent <= 0)
        {
            healthCurrent = healthMax;
            energyCurrent = gm.playerInfo.PENERGY;
            foodCurrent = foodMax;
            if (gm.playerInfo.PLEVEL <= 1)
            {
                gm.playerInfo.PLEVEL = 1;
            }
        }

    }

    private float XPforRun;

    /// <summary>
    /// Death sequence started once by Update. After 1.2 s it plays the respawn sound and fade; 0.1
    /// s later it moves the player back to stPos and sets all four stats to half their max with
    /// integer division (healthMax 75 gives 37). After 3.5 s more it hides the death overlay and
    /// clears oneDeath.
    /// </summary>
    IEnumerator death()
    {
        yield return new WaitForSeconds(1.2f);
        SoundPlay("soundRespawn");
        FadeDeath.GetComponent<FadeRed>().StartFade();
        yield return new WaitForSeconds(0.1f);
        player.transform.position = stPos.position;
        player.transform.rotation = stPos.rotation;
        healthCurrent = healthMax / 2;
        energyCurrent = energyMax / 2;
        foodCurrent = foodMax / 2;
        waterCurrent = waterMax / 2;
        yield return new WaitForSeconds(3.5f);
        FadeDeath.GetComponent<Image>().enabled = false;
        oneDeath = false;
        LANRIDORFlurry flurry = FindObjectOfType<LANRIDORFlurry>();
        flurry.pSetEventKeyVal("Player died at level", currentLevel.ToString());
    }

    public GameObject FadeDeath;

    /// <summary>
    /// Plays the win sound, hides the object named GameMenu and hands over to gm.Win;
    /// UpdateMissionCheck calls it on every frame its goal holds.
    /// </summary>
    public void WINWIN()
    {
        gm.playerInfo.XP = GetXP();
        SoundPlay("soundWin");
        GameObject.Find("GameMenu").SetActive(false);
        gm.playerInfo.XP = GetXP();
        gm.Win();
    }

    /// <summary>
    /// Mode 0 only. At zero health it resets health, food and energy to 25, destroys the Animation
    /// component and calls gm.Lose; Update's death check has already run earlier in the same frame.
    /// It then tests the goal for LevelCurrent and shows its progress in TEXTINFO, and levels 14
    /// and 15 need one level-up gained this session, counted in currentLevel.
    /// </summary>
    void UpdateMissionCheck()
    {
        if(gm.playerInfo.GameMode == 0)
        {
            if (healthCurrent <= 0)
            {
                healthCurrent = 25;
                foodCurrent = 25;
                energyCurrent = 25;
                Destroy(anim);
                SoundPlay("soundPlayerDamage");
                gm.Lose();

            }
            if (gm.playerInfo.LevelCurrent == 1)
            {
                if (currentEat >= 5)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 2)
            {
                if (currentLion >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 3)
            {
                if (currentGoat >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 4)
            {
                if (currentBoar >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 5)
            {
                if (currentEat >= 10)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 6)
            {
                if (currentLion >= 3)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 7)
            {
                if (currentGoat >= 3)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 8)
            {
                if (currentBoar >= 3)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 9)
            {
                if (currentEat >= 20)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 10)
            {
                if (currentEat >= 50)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 11)
            {
                if (currentLion >= 5)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 12)
            {
                if (currentGoat >= 5)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 13)
            {
                if (currentBoar >= 5)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 14)
            {
                if (currentLevel >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 15)
            {
                if (currentLevel >= 1)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 16)
            {

                if (currentEat >= 75)
                {
                    WINWIN();
                }
            }
            else

            if (gm.playerInfo.LevelCurrent == 17)
            {
                if (currentLion >= 10)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 18)
            {
                if (currentGoat >= 10)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 19)
            {
                if (currentBoar >= 10)
                {
                    WINWIN();
                }
            }
            else
            if (gm.playerInfo.LevelCurrent == 20)
            {
                if (currentEat >= 100)
                {
                    WINWIN();
                }
            }


            if (gm.playerInfo.LevelCurrent == 1)
            {
                TEXTINFO.text = "Eat " + currentEat.ToString() + "/5 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 2)
            {
                TEXTINFO.text = "Kill " + currentLion.ToString() + "/1 lion";
            }
            else
            if (gm.playerInfo.LevelCurrent == 3)
            {
                TEXTINFO.text = "Kill " + currentGoat.ToString() + "/1 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 4)
            {
                TEXTINFO.text = "Kill " + currentBoar.ToString() + "/1 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 5)
            {
                TEXTINFO.text = "Eat " + currentEat.ToString() + "/10 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 6)
            {
                TEXTINFO.text = "Kill " + currentLion.ToString() + "/3 lion";
            }
            else
            if (gm.playerInfo.LevelCurrent == 7)
            {
                TEXTINFO.text = "Kill " + currentGoat.ToString() + "/3 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 8)
            {
                TEXTINFO.text = "Kill " + currentBoar.ToString() + "/3 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 9)
            {
                TEXTINFO.text = "Eat " + currentEat.ToString() + "/20 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 10)
            {
                TEXTINFO.text = "Eat " + currentEat.ToString() + "/50 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 11)
            {
                TEXTINFO.text = "Kill " + currentLion.ToString() + "/5 lions";
            }
            else
            if (gm.playerInfo.LevelCurrent == 12)
            {
                TEXTINFO.text = "Kill " + currentGoat.ToString() + "/5 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 13)
            {
                TEXTINFO.text = "Kill " + currentBoar.ToString() + "/5 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 14)
            {
                TEXTINFO.text = "Get a new level";
            }
            else
            if (gm.playerInfo.LevelCurrent == 15)
            {
                TEXTINFO.text = "Get a new level";
            }
            else
            if (gm.playerInfo.LevelCurrent == 16)
            {
                TEXTINFO.text = "Eat " + currentEat.ToString() + "/75 times";
            }
            else
            if (gm.playerInfo.LevelCurrent == 17)
            {
                TEXTINFO.text = "Kill " + currentLion.ToString() + "/10 lions";
            }
            else
            if (gm.playerInfo.LevelCurrent == 18)
            {
                TEXTINFO.text = "Kill " + currentGoat.ToString() + "/10 goat";
            }
            else
            if (gm.playerInfo.LevelCurrent == 19)
            {
                TEXTINFO.text = "Kill " + currentBoar.ToString() + "/10 boar";
            }
            else
            if (gm.playerInfo.LevelCurrent == 20)
            {
                TEXTINFO.text = "Eat " + currentEat.ToString() + "/100 times";
            }
        }
        else
        {
            // Modes other than 0 show no progress text.
            TEXTINFO.text = null;
        }
    }

    public string[] stayAnims;

    /// <summary>
    /// Each frame runs the low-health warning, the death start, the sprint timer, the bars and the
    /// clamping of the four stats to their max, then the Game-state subsystems.
    /// </summary>
    void Update()
    {

        // Integer percentage: healthMax 100 and health 25 give 25, which counts as low; healthMax
        // must not be zero.
        if(healthCurrent * 100 / healthMax <= 25)
        {
            if (hpCheck > healthCurrent)
            {
                inHp.sas = 3;
                hpCheck = healthCurrent;
            }
        }else
        {
            hpCheck = healthCurrent;
        }
        if(healthCurrent <= 0)
        {
            if (!oneDeath)
            {
                oneDeath = true;
                SoundPlay("soundDie");
                FadeDeath.GetComponent<Image>().enabled = true;
                animstate = 12;
                StartCoroutine(death());
            }


        }

        // The speed boost counts down once per frame, so a 5 second sprint lasts 5 seconds.
        if(speedTimer > 0)
        {
            speedTimer -= Time.deltaTime;
        }else
        {
            speedFocus = 1f;
            speedTimer = 0;
        }
        

        barHealth.fillAmount = (float)healthCurrent / healthMax;
        barEnergy.fillAmount = (float)energyCurrent / energyMax;
        barFood.fillAmount = (float)foodCurrent / foodMax;
        barWater.fillAmount = (float)waterCurrent / waterMax;
        if (healthCurrent > healthMax)
        {
            healthCurrent = healthMax;
        }
        if (energyCurrent > energyMax)
        {
            energyCurrent = energyMax;
        }
        if(foodCurrent > foodMax)
        {
            foodCurrent = foodMax;
        }
        if (waterCurrent > waterMax)
        {
            waterCurrent = waterMax;
        }

        // Outside the Game state, stats, animations, eating and missions all pause, though the
        // clamps and bars above still run.
        if (gm.gameState == GameState.Game) 
        {
            UpdateStats ();
            AnimUpdate();
            AnimalEvents();
            UpdateMissionCheck();
            UpdateDebug();

        }

	}
    /// <summary>
    /// Reset and rebuilt by MovePlayer on each physics step.
    /// </summary>
    Vector3 vel;

    /// <summary>
    /// Movement runs in the physics step, so MovePlayer's Time.fixedDeltaTime scaling matches how
    /// often it is called.
    /// </summary>
    public void FixedUpdate()
    {
        if (gm.gameState == GameState.Game) 
        {
            UpdateMovement();
        }
    }

}
