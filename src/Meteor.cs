/*
 * Meteor hazard launched by Strike. It appears at a fixed point and flies in a straight line at
 * speed 5 toward a target. It damages only that target on trigger contact and dies through
 * DeathSystem on impact or after 10 seconds. ResetToDefaults clears its state for reuse.
 */
using UnityEngine;
using System.Collections;

public class Meteor : MonoBehaviour, IReset {
	public Collider2D col2d;
	public DeathSystem death;
	public DamageSystem damage;
	public Rigidbody2D rb2d;
	public ParticleSystem ps;

	private int damagePTS;
	private GameObject target;
	private Vector3 outOfScreenPos = new Vector3 (8.0f, 5.0f, 0.0f);
	private float speed = 5.0f;
	// Use this for initialization
	void Awake () {
		// Inspector references take precedence; missing ones are looked up on this object.
		if(col2d == null) {
			col2d = GetComponent<Collider2D> ();
		}

		if(death == null) {
			death = GetComponent<DeathSystem>();
		}

		if(damage == null) {
			damage = GetComponent<DamageSystem>();
		}

		if(rb2d == null) {
			rb2d = GetComponent<Rigidbody2D>();
		}
	}
	
	public void Strike(GameObject obj, int damagePoints) {
		this.target = obj;
		this.damagePTS = damagePoints;
		gameObject.transform.position = outOfScreenPos;
		ps.Play ();
		// Points up from the meteor toward the target; the velocity follows, so the path aims at
		// where the target was at launch.
		gameObject.transform.up = -(transform.position - obj.transform.position).normalized;
		rb2d.velocity = transform.up * speed;
		StartCoroutine (AutoDestroy (10));
	}

	IEnumerator AutoDestroy(int secs) {
		yield return new WaitForSeconds (secs);
		death.Die ();
	}

	void OnTriggerEnter2D(Collider2D other) {
		// Contacts with any other collider are ignored.
		if(other.gameObject == target) {
			damage.CauseDamage(damagePTS, other.gameObject, DamageSystem.DamageType.Mega, 1f);
			death.Die();
		}
	}

	public void ResetToDefaults() {
		target = null;
		rb2d.velocity = Vector2.zero;
		damagePTS = 0;
		ps.Stop ();
	}
}
