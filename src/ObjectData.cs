/*
 * On Awake, indexes every MonoBehaviour on this object and its children by runtime type, so type
 * lookups become dictionary reads instead of component searches. Initialize and PreDeath forward
 * to the matching interfaces found on the Unit object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectData : MonoBehaviour {
	public GameObject Unit;
	private Dictionary<Type, List<MonoBehaviour>> MonoBehaviours;
	private Component[] monoArray;

	void Awake() {
		MonoBehaviours = new Dictionary<Type, List<MonoBehaviour>>();
		// Includes components on this object and on active children; inactive children are skipped
		// by default.
		monoArray = GetComponentsInChildren(typeof(MonoBehaviour));
		for(int i = 0; i < monoArray.Length; i++) {
			Type monoType = monoArray[i].GetType();
			// Keys are exact runtime types, so a component is found only by its own class, not by
			// a base class or interface.
			if(!MonoBehaviours.ContainsKey(monoType)) {
				MonoBehaviours.Add(monoType, new List<MonoBehaviour>());
			}
			MonoBehaviours[monoType].Add((MonoBehaviour)monoArray[i]);
		}
	}

	public ObjectData getObjectData(GameObject ofObject) {
		// Returns this component whatever object is passed.
		return this;
	}

	public MonoBehaviour GetMonoOfType<T>() {
		if(MonoBehaviours.ContainsKey(typeof(T))) {
			// Returns the first match in GetComponentsInChildren order, or null when the type is
			// absent.
			return MonoBehaviours[typeof(T)][0];
		}
		return null;
	}

	public List<MonoBehaviour> GetMonosOfType<T>() {
		if(MonoBehaviours.ContainsKey(typeof(T))) {
			return MonoBehaviours[typeof(T)];
		}
		return null;
	}

	public void Initialize() {
		// Looks only on Unit, not its children; Unit must be assigned.
		IInitialize init = Unit.GetComponent<IInitialize>();
		if(init != null) {
			init.Initialize();
		} else {
			Debug.LogWarning("Init is null");
		}
	}

	public void Initialize(Dictionary<string, object> optionalParams) {
		IInitializeWithParams init = Unit.GetComponent<IInitializeWithParams>();
		if(init != null) {
			init.Initialize(optionalParams);
		}
	}

	public void PreDeath() {
		IPreDeath preDeath = Unit.GetComponent<IPreDeath>();
		if(preDeath != null) {
			preDeath.PreDeath();
		}
	}
}
