using UnityEngine;

public class PersistentObject : MonoBehaviour {
	private Texture2D planet;
	private float scaleheight;

	void OnLevelWasLoaded(int level) {
		// After each load, every object with this tag except the first is destroyed, so the copy
		// that came with the new scene does not duplicate the kept one.
		GameObject[] po = GameObject.FindGameObjectsWithTag(Singleton<GameManager>.Instance.constants.PersistentObjects);
		if(po.Length>1) {
			for(int i=1;i<po.Length;i++) {
				Destroy(po[i]);
			}
		}
	}

	void Start(){
		// Only the first instance is registered and kept across loads.
		if(Singleton<GameManager>.Instance.constants.persistentObjects==null) {
			Singleton<GameManager>.Instance.constants.persistentObjects = GameObject.FindWithTag(Singleton<GameManager>.Instance.constants.PersistentObjects);
			DontDestroyOnLoad(Singleton<GameManager>.Instance.constants.persistentObjects);
		}
	}
}
