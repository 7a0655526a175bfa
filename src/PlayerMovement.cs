/*
 * Runs a networked player each physics step. The local player checks whether it is standing on
 * ground, picks up or scores flags, applies velocity overrides from the network, adds thrust
 * toward the mouse, applies friction and writes the result to its Rigidbody2D. Other players'
 * copies only shrink while their synced dying flag is set. xVelocity and yVelocity hold the
 * intended velocity between steps, so a rigidbody velocity that differs from them shows that
 * physics changed it, and a large change plays the crash effect. init runs in both update loops
 * until the player has a position.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class PlayerMovement : NetworkBehaviour {

	private InputController inputController;
	private PlayerVelocitySync velocitySync;
	private Rigidbody2D rBody2D;
	private FlagPositionSync flagPositionSync;

	/// <summary>
	/// Intended velocity, carried between physics steps and copied into the rigidbody at the end of
	/// each local step.
	/// </summary>
	private float xVelocity;
	private float yVelocity;
	private int sendRealVelocityCounter;
	public float friction = .99f;
	public float mudFriction = .95f;
	public LayerMask mudLayerMask;
	public LayerMask flagLayerMask;
	public LayerMask standableLayerMask;
	public float propulsionSpeed = 10f;
	public int maxButton2Charge = 200;
	public int button2Charge;
	private HUDController hudController;
	private AudioSource usePowerUp;
	private AudioSource crash;
	public GameObject particleEmitterWallBounce;
	private AudioSource bounce;
	private bool dying;
	private bool initialized;
	private int scoredFlagCounter;
	private bool usedToBeRed;
	// Use this for initialization
	public void Start () {
		// Lookups of the scene's sound objects also run again later whenever a sound is still
		// missing, and when the team changes, so the player is recolored.
		ClientScene.RegisterPrefab(particleEmitterWallBounce);
		this.inputController = GameObject.Find("GameController").GetComponent<InputController>();
		this.velocitySync = this.GetComponent<PlayerVelocitySync> ();
		this.rBody2D = this.GetComponent<Rigidbody2D>();
		this.flagPositionSync = this.GetComponent<FlagPositionSync> ();
		this.hudController = GameObject.Find ("GameController").GetComponent<HUDController>();
		if (isLocalPlayer){
			Camera.main.GetComponent<CameraMovement>().toFollow = this;
		}
		usedToBeRed = flagPositionSync.onRedTeam;
		if (flagPositionSync.onRedTeam) {
			this.GetComponent<SpriteRenderer> ().color = Color.red;
		} else {
			this.GetComponent<SpriteRenderer> ().color = Color.blue;
		}
		if (GameObject.Find ("Bounce") != null) {
			bounce = GameObject.Find ("Bounce").GetComponent<AudioSource> ();
		}
		if (GameObject.Find ("Crash") != null) {
			crash = GameObject.Find ("Crash").GetComponent<AudioSource> ();
		}
		if (GameObject.Find ("UsePowerUp") != null) {
			usePowerUp = GameObject.Find("UsePowerUp").GetComponent<AudioSource>();
		}

	}

	private void init() {
		if (isLocalPlayer) {
			// A position exactly at the origin counts as not yet placed and is replaced by the
			// synced position; a client that has not had it yet tries again the next frame.
			if (this.transform.position == Vector3.zero) {
				this.transform.position = this.GetComponent<PlayerPositionSync> ().getSyncPosition ();
			}
			if (this.transform.position == Vector3.zero && !isServer) {
				return;
			}
		}
		if (isServer) {
			GameObject.Find ("LobbyManager").GetComponent<NetworkManagerOverride> ().initPlayer (this.gameObject);
		}

		initialized = true;
	} 


	public void FixedUpdate () {
		if (!initialized) {
			init();
		}

		if (isServer) {

			tryToEndGame();
		}

		if (isLocalPlayer) {
			tryToDie();
			if (dying) {
				die();
				return;
			}
			// Physics such as a wall bounce changed the rigidbody since the last step. Example:
			// stored (5,0), rigidbody now (-5,0), so the difference has magnitude 10, which is
			// above 1 and triggers the crash sound and particles.
			if((rBody2D.velocity.x != xVelocity || rBody2D.velocity.y != this.yVelocity)) {
				float lastX = xVelocity;
				float lastY = yVelocity;
				xVelocity = this.rBody2D.velocity.x;
				yVelocity = this.rBody2D.velocity.y;
				if(crash == null) {
					this.Start ();
				}
				Vector2 diff = new Vector2(xVelocity - lastX, yVelocity - lastY);
				if(diff.magnitude > 1f) {
					crash.Play();
					GameObject spawned = Instantiate(particleEmitterWallBounce, this.transform.position, Quaternion.identity) as GameObject;
					NetworkServer.Spawn(spawned);
				}
			}
			this.tryToHoldFlag();
			tryToUpdateVelocity();
			tryToMoveTowardMouse();
			applyFriction();
			move();
			rBody2D.velocity = new Vector2(xVelocity, yVelocity);
		} else {
			//making others die
			if(velocitySync.getDying()) {
				// A remote player that is dying shrinks by .004 per step, clamped at zero, and
				// returns to the normal .2 scale once the flag clears.
				transform.localScale = new Vector3(Mathf.Max(transform.localScale.x - .004f, 0), Mathf.Max(transform.localScale.y - .004f, 0), 1);
			}
			else {
				transform.localScale = new Vector3(.2f, .2f, 1);
			}
		}
	}

	public void Update() {
		if (!initialized) {
			init();
		}
		// True only when the team differs from the one recorded in Start, which re-runs the
		// coloring and records the new team.
		if (usedToBeRed ^ flagPositionSync.onRedTeam) {
			Start ();
		}
		tryToUseButton2 ();

	}

	private float getAngleTowardsMouse() {
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		float mouseX = mousePos.x;
		float mouseY = mousePos.y;
		float xTotal = mouseX - this.transform.position.x;
		float yTotal = mouseY - this.transform.position.y;
		return Mathf.Atan2(yTotal, xTotal);
	}

	private void tryToMoveTowardMouse() {
		if(inputController.getButton1Held ()) {
			float angle = getAngleTowardsMouse();
			// Adds propulsionSpeed along the direction to the mouse. With the mouse straight to
			// the right the angle is 0, so x gains 10 and y gains 0.
			float xVel = this.propulsionSpeed * Mathf.Cos(angle);
			float yVel = this.propulsionSpeed * Mathf.Sin(angle);
			this.xVelocity = this.xVelocity + xVel;
			this.yVelocity = this.yVelocity + yVel;
		}
	}

	private void applyFriction() {

		Collider2D onMud;
		// Friction is applied every step. At .99, a speed of 10 becomes 9.9, while on mud at .95
		// it becomes 9.5.
		onMud = Physics2D.OverlapCircle(transform.position, .1f, mudLayerMask);
		if(onMud == null) {
			this.xVelocity = this.xVelocity * this.friction;
			this.yVelocity = this.yVelocity * this.friction;
		}
		else {
			this.xVelocity = this.xVelocity * this.mudFriction;
			this.yVelocity = this.yVelocity * this.mudFriction;
		}
	}

	private void move() {
	}

	public float getXVelocity() {
		return this.xVelocity;
	}

	public float getYVelocity() {
		return this.yVelocity;
	}

	public void setXVelocity(float xVelocity) {
		this.xVelocity = xVelocity;
	}

	public void setYVelocity(float yVelocity) {
		this.yVelocity = yVelocity;
	}

	private void tryToUpdateVelocity() {
		// Post-decrement: the counter runs 5 down to -1 before it is reset, so the real velocity
		// is sent every 7th step.
		if (sendRealVelocityCounter-- < 0) {
			sendRealVelocityCounter = 5;
			velocitySync.sendMyRealVelocity(new Vector2(this.xVelocity, this.yVelocity));
		}
		// An override is applied once. getVelocity marks it as consumed.
		if (!velocitySync.needToUpdateVelocity ()) {
			return;
		}
		if(bounce == null) {
			Start();
		}
		bounce.Play ();
		Vector2 newVelocityVector = velocitySync.getVelocity ();
		this.xVelocity = newVelocityVector.x;
		this.yVelocity = newVelocityVector.y;
		if (flagPositionSync.onRedTeam) {
			Debug.Log ("Red: " + xVelocity + " " + yVelocity);
		} else {
			Debug.Log ("Blue" + xVelocity + " " + yVelocity);
		}
	}

	public Vector2 getTargetCameraLocation() {
		Vector2 target;
		// The camera target leads the player by its velocity. At (2,3) with velocity (1,-1), the
		// target is (3,2).
		target = new Vector2(this.transform.position.x + this.xVelocity, 
		                     this.transform.position.y + this.yVelocity);
		return target;
	}

	private void tryToHoldFlag() {

		// After a score, pickup and scoring are skipped for 60 steps.
		if((scoredFlagCounter--) > 0) {
			return;
		}
		Collider2D collider;
		collider = Physics2D.OverlapCircle(this.transform.position, .1f, flagLayerMask);
		// A flag is picked up only if it is not held and belongs to the other team. The XOR is
		// true when the flag's color and the player's team differ.
		if(collider != null && !collider.GetComponent<FlagMovement>().getHeld () && (collider.GetComponent<FlagMovement>().redFlag ^ flagPositionSync.onRedTeam)) {
			flagPositionSync.transmitHasFlag(true);
		}
		// A score is made when two or more flag colliders are within .5 units of the flag carrier.
		if(flagPositionSync.hasFlag && Physics2D.OverlapCircleAll(this.transform.position, .5f, flagLayerMask).Length >= 2) {
			flagPositionSync.transmitHasFlag(false);
			flagPositionSync.score ();
			scoredFlagCounter = 60;
		}

	}

	private void tryToUseButton2() {
		// Charge grows by one each frame up to maxButton2Charge. With the default of 200, the
		// ability needs 200 frames, and the HUD gets charge divided by max, e.g. 100/200 = .5.
		if (button2Charge < maxButton2Charge) {
			button2Charge = button2Charge + 1;
		}


		if (inputController.getButton2Pressed () && button2Charge == maxButton2Charge) {
			// The ability reverses both the stored and the rigidbody velocity, so the next physics
			// step does not see the flip as a crash.
			xVelocity = -1 * xVelocity;
			yVelocity = -1 * yVelocity;
			rBody2D.velocity *= -1;
			button2Charge = 0;
			if(usePowerUp == null) {
				this.Start ();
			}
			usePowerUp.Play();
		}
		hudController.setButton2Progress((float)button2Charge / maxButton2Charge);
	}

	private void tryToDie() {
		// No standable collider within .1 units means the player is off the ground. It stops,
		// drops any flag and tells the network it is dying.
		if (Physics2D.OverlapCircleAll (transform.position, .1f, standableLayerMask).Length == 0) {
			dying = true;
			xVelocity = 0;
			yVelocity = 0;
			velocitySync.sendVelocity(new Vector2(0, 0));
			velocitySync.sendDying(true);
			rBody2D.velocity = new Vector2(0, 0);
			flagPositionSync.transmitHasFlag(false);
		}
	}

	private void die() {
		// Starting from .2, shrinking by .004 per step reaches the .004 threshold after about 49
		// steps. Then the player is reset in size and moved to a random spawn for its team.
		transform.localScale = new Vector3(transform.localScale.x - .004f, transform.localScale.y - .004f, 1);
		velocitySync.sendMyRealVelocity (new Vector2(0, 0));
		if (transform.localScale.x <= .004) {
			dying = false;
			transform.localScale = new Vector3(.2f, .2f, 1);
			this.transform.position = GameObject.Find("LobbyManager").GetComponent<NetworkManagerOverride>().getRandomSpawnLocation(flagPositionSync.onRedTeam);
			velocitySync.sendDying(false);


		}
	}

	private void tryToEndGame() {
		if (this.hudController.getGameShouldEnd ()) {
			// Only the server checks this. It removes the lobby manager object before returning to
			// the intro scene.
			Destroy(GameObject.Find("LobbyManager"));
			SceneManager.LoadScene("ValdeZoIntroScene");
		}
	}

}
