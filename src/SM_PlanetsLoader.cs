/*
 * Fills the container with pooled SM_Planet entries, one per frame, skipping the tutorial planet.
 * A loading indicator covers the work. Once the loop completes, isLoaded stops later calls from
 * adding the planets again.
 */
using UnityEngine;
using System.Collections;

public class SM_PlanetsLoader : MonoBehaviour {
	public GameObject PlanetsContainer;

	private bool isLoaded;

	public void LoadPlanets ()
	{
		if (!isLoaded) {
			StartCoroutine (LoadPlanetsAsync ());
		}
	}

	IEnumerator LoadPlanetsAsync()
	{
		UISystem.Instance.ShowGenericLoading ();
		var planets = PlanetSystemDetails.Instance.Planets;
		for (int i = 0; i < planets.Count; i++) {
			if (planets [i].ID.Equals ("Tutorial")) {
				continue;
			}
			var sm_planet = GeneralPool.Instance.getItemFromPool (Tags.GameTags.UI, "SM_Planet");
			sm_planet.GetComponent<SM_Planet> ().Initialize (planets [i].ID);
			sm_planet.transform.SetParent (PlanetsContainer.transform);
			sm_planet.transform.localScale = Vector3.one;
			sm_planet.transform.localPosition = Vector3.zero;

			// Yielding after each entry spreads the work over frames so the loading indicator can
			// be drawn.
			yield return null;
		}
		isLoaded = true;
		UISystem.Instance.CloseGenericLoading ();
	}
}
