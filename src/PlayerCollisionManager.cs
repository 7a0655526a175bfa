using UnityEngine;
using UnityEngine.Networking;

public class PlayerCollisionManager : NetworkBehaviour {
	private PlayerVelocitySync velocitySync;
	public float radius;
	public LayerMask otherPlayers;
	public GameObject customParticleEmiter;

	// Use this for initialization
	public void Start () {
		this.velocitySync = GetComponent<PlayerVelocitySync> ();
		ClientScene.RegisterPrefab(customParticleEmiter);
	}

	public void FixedUpdate () {
		// Only the server resolves player contacts, so each bounce is decided once.
		if (!isServer) {
			return;
		}

		Collider2D[] otherPlayerColliders;
		otherPlayerColliders = Physics2D.OverlapCircleAll (this.transform.position, this.radius, otherPlayers);
		foreach(Collider2D c in otherPlayerColliders) {



			// Each pair is handled once, by the player with the lower instance id; this also skips
			// this player's own collider, which the overlap returns when it is on the otherPlayers mask.
			if (c.gameObject.GetInstanceID() > this.gameObject.GetInstanceID()) {
				Vector2 other = c.transform.position;
				Vector2 me = this.transform.position;
				Vector2 halfway = (new Vector3(me.x + other.x, me.y + other.y) / 2);

				// Direction from the midpoint toward this player, scaled to length 1.5.
				Vector2 towardMe = new Vector2(me.x - halfway.x, me.y - halfway.y).normalized * 1.5f;
				Vector2 towardOther = (towardMe * -1);

				// The other player is pushed away with this player's speed, and this player with
				// the other's speed.
				float myMagnitude = velocitySync.getMyRealVelocity().magnitude;

				c.gameObject.GetComponent<PlayerVelocitySync>().sendVelocity(towardOther * myMagnitude);

				float otherMagnitude = c.gameObject.GetComponent<PlayerVelocitySync> ().getMyRealVelocity().magnitude;

				velocitySync.sendVelocity (otherMagnitude * towardMe);
				GameObject spawned = Instantiate (customParticleEmiter, new Vector3(halfway.x, halfway.y, 0), Quaternion.identity) as GameObject;
				NetworkServer.Spawn (spawned);

				// Only the first other player found is handled each step.
				return;
			}

		}

	}
}
