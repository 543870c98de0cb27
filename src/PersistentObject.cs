using UnityEngine;

public class PersistentObject : MonoBehaviour {
	private Texture2D planet;
	private float scaleheight;

	void OnLevelWasLoaded(int level) {
		// After each load, every object with this tag except the kept one (the first, while none
		// is registered) is destroyed, so the copy that came with the new scene does not duplicate it.
		GameObject[] po = GameObject.FindGameObjectsWithTag(Singleton<GameManager>.Instance.constants.PersistentObjects);
		if(po.Length>1) {
			GameObject kept = Singleton<GameManager>.Instance.constants.persistentObjects;
			if(kept == null)
				kept = po[0];
			for(int i=0;i<po.Length;i++) {
				if(po[i] != kept)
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
