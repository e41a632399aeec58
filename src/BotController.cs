/*
 * Drives one wandering creature each frame. It moves according to its current state and randomly
 * switches between idle, run and walk. Objects tagged "Animal" chase and hurt the player when
 * aggressive and close, while "food" objects only wander and despawn. Awake caches the
 * GameManager, the player and three sound sources by name, and squares the follow and attack
 * ranges, so every later range test compares squared lengths. When health reaches zero it pays out
 * kill rewards once, then destroys itself after a timer.
 */
using UnityEngine;

public class BotController : MonoBehaviour
{
	public BotType botType;
	public float distToFollow;
	public float distToAttack;
	public float speedAnimal;
	public float healthCurrent;
	public float healthMax;
	public bool agressive;

	private const int AIDLE = 0;
	private const int ARUN = 1;
	private const int AWALK = 2;
	private const int AATTACK = 7;
	public int state;
	public GameObject head;
	public Animation anim;

	public bool moveback;
	private float runSpeed;
	private float turnSpeed;
	private bool isded;

	[Header ("��������")]
	public string strAnimIdle = "Idle";
	public string strAnimWalk = "Walk";
	public string strAnimRun = "Run";
	public string strAnimDeath = "Death";
	public string strAnimAttack = "Attack";
	private bool rt;
	private GameManager gm;
	private Vector3 tv;
	private Quaternion tq;
	private bool fly;
	private float sqrDistToPlayer;
	private float sqrGroundDistToPlayer;
	public bool iNeed;
	private Transform trPlayer;
	private Transform trThis;
	private PlayerController plc;
	/// <summary>
	/// Compared with the squared ground distance, so the creature is removed beyond 120 units from
	/// the player (120 × 120 = 14400).
	/// </summary>
	const int DISTTODESTROYSQR = 14400;
	
	int roll;

	
	float timeAttack;
	
	[Header("�����")]
	public string strSndAttack;
	public string strSndDamage;
	public string strSndDeath;
	private AudioSource sndAttack;
	private AudioSource sndDamage;
	private AudioSource sndDeath;

	/// <summary>
	/// Seconds a dead body stays before it is destroyed; a "DeadForAnimal" trigger cuts the
	/// countdown to 3.
	/// </summary>
	const float DEADTIMER  = 30;
	float dedtimer;
	
	private void Awake()
	{
		gm = GameObject.Find("GameManager").GetComponent<GameManager>();
		trPlayer = gm.PL.transform;
		trThis = transform;
		plc = GameObject.Find( "GameManager" ).GetComponent<PlayerController>();
		
		dedtimer = DEADTIMER;
		
		healthCurrent = healthMax;
		// Squared so Update can compare against sqrMagnitude without roots; for example a
		// distToAttack of 2 becomes 4.
		distToFollow = distToFollow * distToFollow;
		distToAttack = distToAttack * distToAttack;
		runSpeed = speedAnimal;
		
		// Each configured sound name must match an object that exists when this bot wakes.
		sndAttack = GameObject.Find(strSndAttack).GetComponent<AudioSource>();
		sndDamage = GameObject.Find(strSndDamage).GetComponent<AudioSource>();
		sndDeath = GameObject.Find(strSndDeath ).GetComponent<AudioSource>();
	}

	private void OnEnable()
	{
		state = AWALK;
		anim.Play(strAnimWalk);
	}

	/// <summary>
	/// Unknown codes are stored but play no clip.
	/// </summary>
	void ChangeState(int a)
	{
		state = a;
		if (state == AIDLE)
		{
			anim.Play(strAnimIdle);
			return;
		}
		
		if (state == ARUN)
		{
			anim.Play(strAnimRun);
			return;
		}
		
		if (state == AWALK )
		{
			anim.Play(strAnimWalk);
			return;
		}
		
		if (state == AATTACK) 
		{
			anim.Play(strAnimAttack);
			return;
		}

		
	}

	private void Update()
	{
		if (gm.gameState != GameState.Game) return;
		if (!isded)
		{
			if (healthCurrent > 0)
			{
				// Any damage makes the bot aggressive; a border trigger sets healthMax to the
				// current health, which keeps this false until the next hit.
				if (healthCurrent < healthMax)
				{
					agressive = true;
				}

				// Only run and walk move the body, at five and three times runSpeed per second,
				// reversed when moveback is set; idle and attack stand still.
				if (state == ARUN)
				{
					transform.rotation =
						Quaternion.Euler(0f, transform.rotation.eulerAngles.y +
						                 turnSpeed * Time.deltaTime, 0f);
					if (!moveback)
					{
						transform.position += transform.forward * runSpeed * 5f * Time.deltaTime;
					}
					else
					{
						transform.position -= transform.forward * runSpeed * 5f * Time.deltaTime;
					}
				}
				else if (state == AWALK)
				{
					transform.rotation =
						Quaternion.Euler(0f, transform.rotation.eulerAngles.y +
						                 turnSpeed * Time.deltaTime, 0f);

					if (!moveback)
					{
						transform.position += transform.forward * runSpeed * 3f * Time.deltaTime;
					}
					else
					{
						transform.position -= transform.forward * runSpeed * 3f * Time.deltaTime;
					}
				}

				if (Time.frameCount % 12 == 0)
				{
					// Random.Range with ints excludes the upper bound, giving 0..79: 0 idles, 1
					// runs and 2 walks, roughly one roll in 27 every 12 frames.
					roll = Random.Range(0, 80);
					if (roll == 0)
					{
						ChangeState(AIDLE);
					}
					else if (roll == 1)
					{
						ChangeState(ARUN);
					}
					else if (roll == 2)
					{
						ChangeState(AWALK);
					}
				}

				if (gameObject.CompareTag("Animal"))
				{
					sqrDistToPlayer = (trThis.position - trPlayer.position).sqrMagnitude;
					// Height is dropped here so that despawning depends only on ground distance,
					// while sqrDistToPlayer above keeps it for follow and attack.
					sqrGroundDistToPlayer = (new Vector3(trThis.position.x, 0, trThis.position.z) -
					                         new Vector3(trPlayer.position.x, 0, trPlayer.position.z)).sqrMagnitude;

					if (sqrGroundDistToPlayer > DISTTODESTROYSQR)
					{
						// iNeed exempts a bot from distance despawning.
						if (!iNeed)
						{
							Destroy(gameObject);
						}
					}

					if (sqrDistToPlayer < distToFollow)
					{
						
						// Chasing needs the player within follow range, within 1.6 units of
						// height, and aggression; otherwise the speed is reset below and wandering
						// continues.
						if (Mathf.Abs(trThis.position.y - trPlayer.position.y) < 1.6f && agressive)
						{
							runSpeed = speedAnimal;

							transform.rotation = Quaternion.Euler(0f, tq.eulerAngles.y, 0f);
							// Faces the player but keeps only the yaw so the body stays upright;
							// with moveback it faces directly away.
							transform.rotation = Quaternion.LookRotation(gm.PL.transform.position - transform.position,
								Vector3.up);
							tq = transform.rotation;
							
							if (!moveback)
							{
								transform.rotation = Quaternion.Euler(0f, tq.eulerAngles.y, 0f);
							}
							else
							{
								transform.rotation = Quaternion.Euler(0f, tq.eulerAngles.y + 180f, 0f);
							}

							// Three quarters of the squared range: with distToAttack 2 (squared 4)
							// the attack clip starts below 3, about 1.73 units.
							if (sqrDistToPlayer < distToAttack * .75)
							{
								ChangeState(AATTACK);
							}


							// Cooldown: a strike is tried at most every 1.5 seconds, counting down
							// by frame time in between.
							if (timeAttack <= 0f)
							{
								roll = 0;

								if (roll == 0)
								{
									// A hit takes 3 player health, flashes the red overlay and
									// plays the attack sound.
									if ((transform.position - trPlayer.position).sqrMagnitude < distToAttack)
									{
										plc.healthCurrent -= 3;
										GameObject.Find("FadeRed").GetComponent<FadeRed>().StartFade();

										sndAttack.Play();
										ChangeState(AATTACK);
									}
								}
								else if (roll == 1)
								{
									if (sqrDistToPlayer < distToAttack * 2)
									{
										ChangeState(AWALK);
									}
								}


								// Beyond twice the squared attack range the bot runs toward the
								// player.
								if (sqrDistToPlayer > distToAttack * 2)
								{
									ChangeState(ARUN);
								}

								timeAttack = 1.5f;
							}
							else
							{
								timeAttack -= Time.deltaTime;
							}

							if (sqrDistToPlayer < distToAttack * .75)
							{
								runSpeed = speedAnimal / 4;
							}
							else
							{
								runSpeed = speedAnimal;
							}

							// Returning skips the speed reset below for this frame.
							return;
						}
					}

					runSpeed = speedAnimal;
				}
				else if (gameObject.CompareTag("food"))
				{
					sqrDistToPlayer = (trThis.position - trPlayer.position).sqrMagnitude;
					// Squared distance, so food despawns beyond about 94.9 units unless iNeed is
					// set.
					if (sqrDistToPlayer > 9000)
					{
						if (!iNeed)
						{
							Destroy(gameObject);
						}
					}

					runSpeed = speedAnimal;
				}
			}
			else
			{
				// Objects tagged "Comp" never die here; isded stays false and this branch repeats
				// each frame doing nothing.
				if (!(gameObject.CompareTag("Comp")))
				{
					// Setting isded first makes the rewards happen once; later frames take the
					// death-timer branch.
					isded = true;
					// Each of these three types adds to its own player counter and grants 35 XP
					// and currency; every death here still counts as a mission kill.
					if (botType == BotType.BOAR)
					{
						plc.currentBoar++;

						gm.playerInfo.XP += 35;
						gm.playerInfo.xpCurrency += 35;
					} 
					else if (botType == BotType.GOAT)
					{
						plc.currentGoat++;

						gm.playerInfo.XP += 35;
						gm.playerInfo.xpCurrency += 35;
					} 
					else if (botType == BotType.LION)
					{
						plc.currentLion++;

						gm.playerInfo.XP += 35;
						gm.playerInfo.xpCurrency += 35;
					}

					sndDeath.Play();
					anim.Play(strAnimDeath);
					// Rolls the body 180 degrees about its forward axis so it lies upside down.
					transform.rotation = Quaternion.Euler(trThis.rotation.eulerAngles.x, trThis.rotation.eulerAngles.y, 180f);
					plc.gameObject.GetComponent<MissionManager>().killCurrent++;
				}
			}
		}

		else
		{
			dedtimer -= Time.deltaTime;
			if (dedtimer < 0)
			{
				Destroy(gameObject);
			}
		}
	}
	private void OnTriggerEnter(Collider col)
	{

		// Food ignores borders; other bots turn 180 degrees, lose aggression and take their
		// current health as the new maximum.
		if (!gameObject.CompareTag("food"))
		{
			if (col.gameObject.CompareTag("BotBorder"))
			{
				tq = transform.rotation;
				transform.rotation = Quaternion.Euler(0f, tq.eulerAngles.y + 180f, 0f);
				healthMax = healthCurrent;
				agressive = false;
			}
		}

		if (col.gameObject.CompareTag("DeadForAnimal"))
		{
			// Setting isded directly skips the death rewards and starts a 3-second removal
			// countdown.
			isded = true;
			dedtimer = 3;
		}
		
		
	}
}
