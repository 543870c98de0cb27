/*
 * Makes a target body bounce off colliders whose tags are in a chosen list. FixedUpdate records
 * the target's movement each physics step, and the collision handler mirrors that movement about
 * the contact normal and sets a fixed speed.
 */
using UnityEngine;
using System.Collections.Generic;

public class VELTEREL_BallBounce2D : MonoBehaviour 
{
	public GameObject Target;
	public List<Tags.GameTags> collisionTags;
	
	private Rigidbody2D rb2d;
	
	private Vector3 pos3D;
	private Vector2 pos2D;
	
	private Vector2 velocity;
	private Vector2 lastPos;
	
	private List<string> colTagsList = new List<string>();
	
	private float speed = 5f;
	
	void Awake()
	{
		rb2d = Target.GetComponent<Rigidbody2D>();
		
		for(int i= 0; i < collisionTags.Count; i++)
		{
			colTagsList.Add(collisionTags[i].ToString());
		}
	}
	
	void FixedUpdate()
	{
		pos3D = Target.transform.position;
		pos2D = new Vector2(pos3D.x, pos3D.y);

		// This is the distance moved per step, not per second. Only its direction is used, so the
		// step length never changes the bounce.
		velocity = pos2D - lastPos;
		lastPos = pos2D;
		
	}
	
	void OnCollisionEnter2D(Collision2D col)
	{
		Debug.Log("collider tag: " + col.collider.tag);
		
		if(colTagsList.Contains(col.collider.tag))
		{
			Debug.Log("reflecting");
			
			Vector3 collisionNormal = col.contacts[0].normal;
			
			Vector3 vel = velocity.normalized;
			
			Vector3 newDir = Vector3.Reflect(vel, collisionNormal).normalized;
			
			
			rb2d.velocity = new Vector2(newDir.x, newDir.y) * speed;
		}
	}
}
