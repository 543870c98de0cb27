/*
 * Popup menu for one module: Initialize must record the module before SellModule, which sells
 * through its ResourceProductionUnit and returns this menu to the pool; the reset clears the
 * module reference.
 */
using UnityEngine;

public class ModuleMenu : MonoBehaviour, IReset {
	private GameObject menuRequester;

	public void Initialize(GameObject module) {
		menuRequester = module;
	}

	public void SellModule() {
		menuRequester.GetComponent<ResourceProductionUnit>().SellModule();
		CloseMenu();
	}

	public void CloseMenu() {
		Singleton<GeneralPool>.Instance.returnItemToPool(gameObject);
	}

	public void ResetToDefaults() {
		menuRequester=null;
	}
}
