/*
 * Pulses the ship's lights while enabled: every 2 seconds a tween fades alpha from 1 to 0 over 1 s
 * and a chained tween brings it back over 1 s, keeping the RGB values.
 */
using System.Collections;
using UnityEngine;

public class MotherShip : MonoBehaviour {
	public tk2dSprite Lights;

	void OnEnable() {
		StartCoroutine (PulseLights ());
	}
	
	IEnumerator PulseLights() {
		while(true) {
			LeanTween.value(gameObject, (float val) => { 
				Lights.color = new Color(Lights.color.r, Lights.color.g, Lights.color.b, val); 
			}, 1.0f, 0.0f, 1.0f).setOnComplete(()=>{
				LeanTween.value(gameObject, (float val) => { 
					Lights.color = new Color(Lights.color.r, Lights.color.g, Lights.color.b, val); 
				} ,0.0f,1.0f,1.0f);
			});
			yield return new WaitForSeconds(2.0f);
		}
	}
}
