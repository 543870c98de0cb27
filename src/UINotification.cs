/*
 * Returns its notification to the pool four seconds after it is enabled.
 * CloseNotificationAfterSeconds restarts the timer with a new delay, and disabling stops any timer
 * that is pending.
 */
using UnityEngine;
using System.Collections;

public class UINotification : MonoBehaviour {

	private float defLifeTime = 4f;

	private void OnEnable()
	{
		StartCoroutine(AutoCloseNotification(defLifeTime));
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator AutoCloseNotification(float sec)
	{
		yield return new WaitForSeconds(sec);
		Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
	}

	public void CloseNotificationAfterSeconds(float seconds)
	{
		StopAllCoroutines();
		StartCoroutine(AutoCloseNotification(seconds));
	}
}
