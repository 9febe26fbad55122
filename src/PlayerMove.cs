/*
 * Drives the player from cross-platform input each frame. Update reads the buttons and joystick
 * axes and passes them to the Animator. It switches between rifle mode (1) and sword mode (0),
 * which set the weapon objects, the animator layer weights, speed and turn rate. It then turns the
 * player by the horizontal axis and moves it with gravity through the CharacterController. Start
 * picks a tag prefix and shield values from PlayerPrefs, and staying in an "Ice" trigger sets
 * FREEZE, which Update clears after freeze_time. Turning, movement and the freeze timer use
 * Time.unscaledDeltaTime, so they ignore Time.timeScale.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerMove : MonoBehaviour {
	
	public float speed = 6.0f;
	public float jumpSpeed = 8.0f;
	public float gravity = 20.0f;
	public float TURN = 20.0f;
	private Vector3 moveDirection = Vector3.zero;
	public GameObject[]PICKUP;
	private Animator animator;
	public float respawnTimer;
	public bool JUMP;
	public bool FIRE;
	public bool Speed;
	public bool Rifle;
	public bool SUPER;
	public bool car;
	public bool shield;
	public bool anim_super;
	public bool knife;
	public GameObject effect;
	public Transform got;
	public float h;
	public float v;
	public float SP;
	public int mode;
	public float xVelocity;
	public float zVelocity;
	public GameObject weapon;
	public GameObject weapon1;
	public GameObject sword;
	public GameObject super;
	public bool rifle_shoot;
	public bool test_photon;
	public bool FIRED;
	public bool FREEZE;
	public float timer;
	public float fired_time;
	public float freeze_time;
	public int Shield_armour_damage;
	public int Shield_armour;
	public int Shield_weap;
	public int Shield_weap_damage;
	public bool SET_MODEr;
	public GameObject CAN_WEAP;
	public GameObject CAN_SWORD;
	public string Player_tag;
	public AudioSource walk;
	public AudioSource jump;
	public AudioSource transfor;

	

	void Awake(){
	}
	// Use this for initialization
	void Start () {


		// With SET_MODEr false, the first SET_MODE call picks mode 0.
		SET_MODEr = false;
		CAN_WEAP.SetActive (true);
		CAN_SWORD.SetActive (false);

		animator = GetComponent<Animator>();


		// Only selectedPlayer values 1 to 5 set a prefix; any other value leaves Player_tag as it
		// was set in the inspector.
		if (PlayerPrefs.GetInt ("selectedPlayer") == 1) {
			Player_tag = "Robot_mustang_";
		}

		if (PlayerPrefs.GetInt ("selectedPlayer") == 2) {
			Player_tag = "Robot_corvette_";
		}

		if (PlayerPrefs.GetInt ("selectedPlayer") == 3) {
			Player_tag = "Robot_nissan_";
		}

		if (PlayerPrefs.GetInt ("selectedPlayer") == 4) {
			Player_tag = "Robot_camaro_";
		}

		if (PlayerPrefs.GetInt ("selectedPlayer") == 5) {
			Player_tag = "Robot_toyota_";
		}

		// A missing key makes GetInt return 0, so a slot with nothing saved gives zero armour and
		// weapon values.
		if (PlayerPrefs.GetInt ("selectedshield") == 1) {
			Shield_armour = PlayerPrefs.GetInt ("Shield_1_armour");
			Shield_weap = PlayerPrefs.GetInt ("Shield_1_weap");
		}

		if (PlayerPrefs.GetInt ("selectedshield") == 2) {
			Shield_armour = PlayerPrefs.GetInt ("Shield_2_armour");
			Shield_weap = PlayerPrefs.GetInt ("Shield_2_weap");
		}

		if (PlayerPrefs.GetInt ("selectedshield") == 3) {
			Shield_armour = PlayerPrefs.GetInt ("Shield_3_armour");
			Shield_weap = PlayerPrefs.GetInt ("Shield_3_weap");
		}


	}
	/// <summary>
	/// The isPlaying check keeps repeated calls from restarting the walk clip.
	/// </summary>
	void LaunchProjectile()
	{
		if (!walk.isPlaying)
			walk.Play ();
	}

	/// <summary>
	/// Each call flips between mode 0 and mode 1. The Rifle and Knife buttons in Update can change
	/// mode later without touching SET_MODEr.
	/// </summary>
	public void SET_MODE(){
		if (!SET_MODEr) {
			mode = 0;
			SET_MODEr = true;
			CAN_WEAP.SetActive (true);
			CAN_SWORD.SetActive (false);
		} else{
			mode = 1;
			SET_MODEr = false;
			CAN_WEAP.SetActive (false);
			CAN_SWORD.SetActive (true);
		}
		}

	// Update is called once per frame
	void Update () {
			


			AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo(0);



			// The GetButtonDown reads are true only on the frame of the press; the GetButton reads
			// stay true while the button is held.
			JUMP = CrossPlatformInputManager.GetButtonDown ("Jump");
			FIRE = CrossPlatformInputManager.GetButton ("FIRE");
			Rifle = CrossPlatformInputManager.GetButton ("Rifle");
			knife = CrossPlatformInputManager.GetButton ("Knife");
			SUPER = CrossPlatformInputManager.GetButtonDown ("SUPER");
			car = CrossPlatformInputManager.GetButton ("car");
			shield = CrossPlatformInputManager.GetButton ("Shield");
		h = CrossPlatformInputManager.GetAxis("HorizontalJoystick");
		v = CrossPlatformInputManager.GetAxis("VerticalJoystick");
		animator.SetFloat ("h", h);
		animator.SetFloat ("v", v);
		CharacterController cc = GetComponent<CharacterController> ();



		// While frozen, h and v are zeroed, so the later Rotate does not turn the player. The
		// timer resets to 0 so the next freeze counts from zero.
		if (FREEZE) {
			cc.enabled = false;
			animator.enabled = false;
			h = 0f;
			v = 0f;
			timer += Time.unscaledDeltaTime;
			if (timer >= freeze_time) {
				FREEZE = false;
				cc.enabled = true;
				animator.enabled = true;
				h = CrossPlatformInputManager.GetAxis("HorizontalJoystick");
				v = CrossPlatformInputManager.GetAxis("VerticalJoystick");
				timer = 0f;
			}

		}

			if (car) {
			animator.SetBool ("transform", true);
			if(!transfor.isPlaying)
				transfor.Play ();
			}
			else {
			animator.SetBool ("transform", false);

			}

				// Knife is checked after Rifle, so holding both buttons gives mode 0.
				if(Rifle)
					{
					mode = 1;
					}
				if (knife)
					{
					mode = 0;
					}

				// In rifle mode, speed is 8 and TURN is 110 whether firing or not; FIRE only sets
				// the animator flag.
				if (mode == 1) {
							weapon.SetActive (true);
							weapon1.SetActive (true);
							sword.SetActive (false);
			animator.SetLayerWeight (1, 0f);
			animator.SetLayerWeight (2, 1f);
							if (FIRE) {
									animator.SetBool ("Fire", true);
				speed = 8f;
				TURN = 110f;
							} else {
						animator.SetBool ("Fire", false);
				speed = 8;
				TURN = 110f;
							}
					} 
				if (mode == 0) {
							weapon.SetActive (false);
							weapon1.SetActive (false);
							sword.SetActive (true);
		animator.SetLayerWeight (2, 0f);
		animator.SetLayerWeight (1, 1f);
							// Swinging the sword slows the player to speed 2 and turn rate 6.
							if (FIRE) {
									animator.SetBool ("Fight", true);
				speed = 2f;
				TURN = 6f;
							} else {
				animator.SetBool ("Fight", false);
				speed = 8;
				TURN = 110f;
			}
					}



			// The walk sound is kept going only while grounded and pushing forward past 0.3;
			// otherwise the scheduled call is cancelled.
			if (cc.isGrounded && v > 0.3f)
				InvokeRepeating ("LaunchProjectile", 0.0f, 0f);

			else 
				CancelInvoke("LaunchProjectile");

			// TURN is in degrees per second: h = 1 with TURN = 110 turns the player 110° each
			// second.
			transform.Rotate(new Vector3(0, h * Time.unscaledDeltaTime * TURN, 0)); 
			if (cc.isGrounded) {
				// SP is set after it is used, so a change to Speed takes effect on the next
				// grounded frame. For example, v = 1, SP = 1 and speed = 8 give 8 units/s forward.
				moveDirection = new Vector3(0, 0, v*SP);
				if (Speed) {
				SP = 2f;
				}
				else {
				SP = 1f;
				}
				moveDirection = transform.TransformDirection(moveDirection);
				
				moveDirection *= speed;
				
				if (JUMP){
				moveDirection.y = jumpSpeed;
					if(!jump.isPlaying)
						jump.Play ();
					animator.SetBool ("Jump",true);
				}
				else
				animator.SetBool ("Jump",false);
			}
			

			// Grounded frames rebuild moveDirection with y = 0, so gravity only builds up while
			// airborne. At 20 and a 0.02 s frame, y falls by 0.4 each frame.
			moveDirection.y -= gravity * Time.unscaledDeltaTime;
			cc.Move(moveDirection * Time.unscaledDeltaTime);

		

			animator.SetFloat ("Speed", v);
	}
	
	/// <summary>
	/// Defining this method keeps the Animator from applying root motion itself. It only records
	/// horizontal velocities, scaled by the Speed parameter and 0.25, while grounded.
	/// </summary>
	void OnAnimatorMove()
	{	
		animator = GetComponent<Animator>();
		CharacterController cc = GetComponent<CharacterController> ();
		Vector3 position = animator.deltaPosition;
		if (cc.isGrounded) {
			xVelocity = animator.GetFloat("Speed") * cc.velocity.x * 0.25f;
			zVelocity = animator.GetFloat("Speed") * cc.velocity.z * 0.25f;
		}
		
	}

	/// <summary>
	/// FREEZE is only set here, never cleared; Update clears it once timer reaches freeze_time.
	/// </summary>
	public void OnTriggerStay(Collider hitCollider)
	{
		if ("Ice" == hitCollider.tag) {
						FREEZE = true;

				}

		}

	void Firing(Vector3 way){
		}

	}
