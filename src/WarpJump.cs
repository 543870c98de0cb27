using UnityEngine;

/// <summary>
/// A class that deals with behaviour of the warp jump super power
/// </summary>
public class WarpJump : MonoBehaviour 
{
	public ParticleSystem wormholeParticleEffect;

	private Color color;

	void Awake()
	{
		color.a = 0f;
		wormholeParticleEffect.Stop();
	}
	
	void OnDisable()
	{
		// Cancels running tweens so ChangeScale and AfterTeleport never run on a disabled warp.
		LeanTween.cancel(gameObject);
	}
	
	void WarpEnemy(GameObject enemy)
	{
		wormholeParticleEffect.Play(true);
		
		// set the enemy position to the middle of the wormhole
		enemy.transform.position = transform.position;
		
		// Grows the enemy from scale 0 to 1 over 0.5 s, then restores its collider.
		LeanTween.value(gameObject, 0f, 1f, 0.5f).setOnUpdate(ChangeScale).setOnUpdateParam(enemy).setOnComplete(AfterTeleport).setOnCompleteParam(enemy);
	}
	
	void ChangeScale(float scale, object enemy)
	{
		GameObject obj = (GameObject)enemy;
		
		obj.transform.localScale = new Vector3(scale,scale,scale);
		
		// Moves down in the enemy's local space, by about 0.5 units over the whole tween.
		obj.transform.Translate(0f, -Time.deltaTime, 0f);
	}
	
	// re-enable the collider of the enemy and stop the wormhole effect once the warp is done.
	// =>
	// enemy - GameObject that has been warped
	
	void AfterTeleport(object enemy)
	{
		GameObject obj = (GameObject)enemy;
		
		obj.GetComponent<Collider2D>().enabled = true;
		
		wormholeParticleEffect.Stop(true);

	}
	
	// Mark the enemy to be warped.
	//=>
	// enemy - which enemy (GameObject) needs to be warped
	public void EnterWarp(GameObject enemy)
	{
		Collider2D col = enemy.GetComponent<Collider2D>();
		// The collider stays off until AfterTeleport. The enemy must have a Collider2D.
		col.enabled = false;
		
		enemy.transform.localScale = new Vector3(0f,0f,0f);
		
		WarpEnemy(enemy);
	}
}
