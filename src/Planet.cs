using UnityEngine;
using System.Collections.Generic;
using static MyUniverse;
using UnityEngine.UI;
using UnityEngine.EventSystems;
/// <summary>
/// Orbiting planet: spins on its rigidbody, keeps its heading label facing the camera and sized for
/// distance, shows a lock, capture, continue or new status, and switches scan mode.
/// </summary>
public class Planet : MonoBehaviour, IReset,IInitializeWithParams,IPointerClickHandler  {

	// time for one full rotation = 2(PI)r/v

	// Public fields
	public bool isShowHandIndication = false;
	public bool isNotifyPlanetComplete = false;
	public bool isStaticRotate = false;
	public float RotationSpeed;
	public GameObject planetFront;
	public GameObject PlanetOrbit;
	public GameObject[] stages;
	public GameObject UIHeadingCanvas;
	public Text UIHeadingText;
	public Image UIStatusIcon;
	public Text UIStatusText;   
	public Planets planet;
	public Collider ScanModeCollider;
	public GameObject ResourcesParentObj;
	public GameObject ScannersParent;
	
	Rigidbody rb;
	/// <summary>
	/// Rotation step per physics tick, RotationSpeed * fixedDeltaTime * multiplier * direction
	/// degrees around Y.
	/// </summary>
	Quaternion deltaRot;

	GameObject OrbitAround;
	Collider PlanetCollider;

	string planetID;
	float startDist,currDist,deltaScale;
	Vector3 startScale;
	CanvasGroup cg;

	//Orbit
	OrbitRenderer OrbitScript;
	GenerateResourcePoints ResourceGenerator;

	int rotationDirection = 1;
	int rotationMultiplier = 1;
	bool canRotate;
	bool scanModeFirstTime;
	AudioSource audioSource;
	bool isSelected;
	int UnlockCost;
	public bool ScanModeFirstTime {
		get {
			return scanModeFirstTime;
		}
	}


	NORLAVIA_Planet _planetClass;
	List<NORLAVIA_PlanetStage> planetStages;

	public NORLAVIA_Planet planetClass {
		get {
			return this._planetClass;
		}
	}

	List<GameObject> ScannersList = new List<GameObject>();
	bool canScan;

	public bool CanScan {
		get {
			return canScan;
		}
	}
	void Awake () {
		// planet can be rotated by drag touch
		canRotate = true;
		// store refs for future use
		cg = UIHeadingCanvas.GetComponent < CanvasGroup > ();
		OrbitScript = PlanetOrbit.GetComponent < OrbitRenderer > ();
		// what if this planet is tapped and script is disabled then we need local ref
		PlanetCollider = GetComponent < SphereCollider > ();
		// need to avoid conflict with Dragging touch
		ScanModeCollider.enabled = false;
		// points
		ResourceGenerator = ResourcesParentObj.GetComponent < GenerateResourcePoints > ();
		// scan mode enter or not
		scanModeFirstTime = true;
		rb = GetComponent<Rigidbody>();
		// Interpolation smooths the rotation done by MoveRotation in FixedUpdate between rendered
		// frames.
		rb.interpolation =  RigidbodyInterpolation.Interpolate;
	}
	public delegate void PlanetEvent (Planet planetScript,PointerEventData touchData);
	public static event PlanetEvent planetSelected;

	/// <summary>
	/// Handlers are added and removed in pairs so a pooled, disabled planet gets no screen events.
	/// </summary>
	void OnEnable () {
		// hide my UI
		PlanetFront.hideAllOtherUI += HandlehideAllOtherUI;
		// if its this planet then show my UI
		PlanetFront.planetEntered += HandleplanetEntered;
		PlanetFront.planetExited += HandleplanetExited;
		// scan mode refs, dont rotate planet
		PlanetUI.enterScanMode += HandleenterScanMode;
		PlanetUI.exitScanMode += HandleexitScanMode;
		PlanetFront.planetSelectable += HandleplanetSelectable;
		CapturePlanet.capturePlanetOpened += HandlecapturePlanetOpened;
		CapturePlanet.capturePlanetClosed += HandlecapturePlanetClosed;
		CapturePlanet.planetCaptured += HandleplanetCaptured;
		PlanetUI.planetUnlocked += HandleplanetUnlocked;
	}

	void OnDisable () {
		PlanetFront.hideAllOtherUI -= HandlehideAllOtherUI;
		PlanetFront.planetEntered -= HandleplanetEntered;
		PlanetFront.planetExited -= HandleplanetExited;
		PlanetUI.enterScanMode -= HandleenterScanMode;
		PlanetUI.exitScanMode -= HandleexitScanMode;
		PlanetFront.planetSelectable -= HandleplanetSelectable;
		CapturePlanet.capturePlanetOpened -= HandlecapturePlanetOpened;
		CapturePlanet.capturePlanetClosed -= HandlecapturePlanetClosed;
		CapturePlanet.planetCaptured -= HandleplanetCaptured;
		PlanetUI.planetUnlocked -= HandleplanetUnlocked;
	}

	void HandleplanetCaptured ()
	{
		if(isSelected){
			CheckAndNotifyUserAboutLevels();
		}
	}
	
	void HandleplanetUnlocked (string planetid)
	{
		// planetid is compared as the receiver, so an event without an id would throw.
		if(planetid.Equals(planetID)) {
			CheckAndNotifyUserAboutLevels();
		}
	}

	void HandlecapturePlanetClosed ()
	{
		if(isSelected){
			PlaySoundEffect();
		}
	}

	void HandlecapturePlanetOpened ()
	{
		if(isSelected){
			StopSoundEffect();
		}
	}

	void HandleplanetExited (GameObject planetObject)
	{
		if(planetObject == gameObject){
			StopSoundEffect();
			isSelected = false;
		}
	}
	
	void HandleplanetEntered (GameObject planetObject)
	{
		if(planetObject == gameObject){
			PlaySoundEffect();
			isSelected = true;
		}
	}

	void HandleplanetSelectable (bool value)
	{
		PlanetCollider.enabled = value;
	}
	
	void HandleexitScanMode (string planetName)
	{
		if(planetName == planetID) {
			ExitScanMode();
		}
	}
	
	void HandleenterScanMode (string planetName)
	{
		if(planetName == planetID) {
			EnterScanMode();
		}
	}
	
	void HandlehideAllOtherUI (bool value)
	{
		// animate alpha
		if(value) {
			// Cancels any running fade before starting the opposite one so two tweens never fight
			// over the alpha.
			LeanTween.cancel(gameObject);
			LeanTween.value(gameObject,ChangeUIAlpha,cg.alpha,0,0.2f).setEase(LeanTweenType.linear);
			PlanetOrbit.SetActive(false);
		} else {
			LeanTween.cancel(gameObject);
			LeanTween.value(gameObject,ChangeUIAlpha,cg.alpha,1,0.2f).setEase(LeanTweenType.linear);
			PlanetOrbit.SetActive(true);
		}
	}

	void FixedUpdate () {
		if (canRotate) {
			// canRotate gates both the idle spin and gesture spins; scan mode turns it off to
			// freeze the planet.
			deltaRot =Quaternion.Euler( new Vector3(0f,RotationSpeed *Time.fixedDeltaTime * rotationMultiplier * rotationDirection,0f) );
			rb.MoveRotation(rb.rotation * deltaRot);
		}		
	}

	// Use this for initialization
	public void Initialize (Dictionary<string,object> paramsDict) {
		// paramsDict must contain "planetClass"; "initialPosAngle" is optional, is cast as an int
		// and defaults to 0 degrees.
		_planetClass = (NORLAVIA_Planet) paramsDict["planetClass"];
		if(planetClass.isDefaultUnlocked) {
			Singleton<GameDataManager>.Instance.SetPlanetUnLockStatus(true,planetClass.ID);
		}
		if(planetClass.isDefaultCaptured) {
			Singleton<GameDataManager>.Instance.SetPlanetCaptureStatus (true,planetClass.ID);
		}
		canScan = _planetClass.canScan;
		// reset planet and ui positions
		transform.parent.position = new Vector3 (0, 0, 0);
		// set info UI's orginal dist away from cam
		startDist = Vector3.Distance(UIHeadingCanvas.transform.position, Camera.main.transform.position);
		startScale = UIHeadingCanvas.transform.localScale;
		// set planet orbit radius and rotate the planet on walk
		transform.parent.position = new Vector3 (0, 0, OrbitScript.OrbitRadius);
		transform.parent.rotation = Quaternion.Euler (Vector3.zero);
		OrbitAround = GameObject.FindGameObjectWithTag (Tags.TagValues[(int) Tags.GameTags.OrbitObject]);
		PlanetOrbit.transform.position = OrbitAround.transform.position;
		// for static planet rotate it
		if(RotationSpeed == 0)
			RotationSpeed = 1;

		int offSet = 0;
		if(paramsDict.ContainsKey("initialPosAngle"))
			offSet = (int) paramsDict["initialPosAngle"];
		// Spreads planets along the orbit by rotating the parent around the orbit centre by the
		// angle offset.
		transform.parent.RotateAround(OrbitAround.transform.position , Vector3.up, offSet );
		
		planetID = _planetClass.ID;
		UIHeadingText.text = _planetClass.sequence + ". "+  _planetClass.ID;
		UIHeadingCanvas.SetActive (true);
		PlanetOrbit.SetActive (true);
		OrbitScript.Initialize ();
		CheckAndNotifyUserAboutLevels();
	}

	// Update is called once per frame
	void Update () {
		// always face the cam
		UIHeadingCanvas.transform.LookAt (Camera.main.transform.position);
		// The label grows in proportion to its distance from the camera, e.g. starting at 10 units
		// and now at 20 gives twice the start y-scale. It is only applied while startScale.y *
		// deltaScale is at least 0.4, so it never shrinks below that.
		deltaScale = Vector3.Distance(UIHeadingCanvas.transform.position, Camera.main.transform.position)/ startDist;

		if (startScale.y * deltaScale >= 0.4f) {
			UIHeadingCanvas.transform.localScale = new Vector3 (startScale.x * deltaScale, startScale.y * deltaScale, startScale.z * deltaScale);
		}
	}

	public GameObject GetPlanetFront () {
		return planetFront;
	}

	public string GetPlanetName () {
		return planetID;
	}

	public GameObject[] Stages {
	    get { return stages; }
	}

	void ChangeUIAlpha (float alpha) {
		cg.alpha = alpha;
	}
	
	public static event System.Action<GameObject> newLevelsAvailable;
	public static event System.Action<GameObject> planetAvailableToCapture;
	public static event System.Action<GameObject> planetComplete;
	/// <summary>
	/// Status order: not unlocked shows Unlock; unlocked but not captured shows Capture; captured
	/// shows Continue if a stage unlocks from the last completed stage, otherwise New if any stage
	/// is unfinished on Normal, otherwise complete.
	/// </summary>
	void CheckAndNotifyUserAboutLevels () {
		bool isPlanetUnlocked = Singleton<GameDataManager>.Instance.GetPlanetUnLockStatus(planetID);
		bool isPlanetCaptured = Singleton<GameDataManager>.Instance.GetPlanetCaptureStatus (planetID);
		// Clears the old status first so a complete planet ends up with an empty label.
		SetStatusText (string.Empty, string.Empty, Color.white);
		// Check if the planet is unlocked
		if (isPlanetUnlocked) {
			// Check if the planet is captured
			if (!isPlanetCaptured) {
				SetStatusText ("Capture", "flag", Color.cyan);
				// custom reaction, dont use it when its not script controlled
				if (isShowHandIndication && (planetAvailableToCapture != null))
					planetAvailableToCapture(gameObject);
			} else {
				// Get stages for given planetID
				planetStages = Singleton<PlanetSystemDetails>.Instance.GetStagesForPlanet (planetID);
				// Get last completed stageID .
				string lastCompletedStageID = Singleton<GameDataManager>.Instance.GetLastCompletedStageID();
				bool isStageToContinue = false;
				// First check if there any unlockable stage to the last completed stage then 
				// show continue text instead of new
				for (int i = 0; i < planetStages.Count; i++) {
					if (lastCompletedStageID.Equals (planetStages[i].unlockLevelID)) { 
						SetStatusText ("Continue", "UIRightButton", Color.green);
						isStageToContinue = true;
						break;
					}
				}
				if (!isStageToContinue) {
					bool isNewLevelAvailable = false;
					// Cycle through every stage of a planet to determine if any stage is not completed then
					for (int i = 0; i < planetStages.Count; i++) {
						// Show new levels available status
						if (!Singleton<GameDataManager>.Instance.GetStageCompletionStatus (planetStages [i].ID, DifficultyLevel.name.Normal)) {
							isNewLevelAvailable = true;
							break;
						}
					}
					
					if (isNewLevelAvailable) {
						
						SetStatusText ("New", "UIExclamationMark", Color.yellow);

						if(isShowHandIndication && (newLevelsAvailable != null))
							newLevelsAvailable(gameObject);
					} else {
						if(isNotifyPlanetComplete && planetComplete != null)
							planetComplete(gameObject);
					}
				}
			}
		} else {
			SetStatusText ("Unlock", "LockIcon", Color.white);
		}
	}
	
	void SetStatusText (string status, string iconID, Color col) {
		UIStatusText.text = status;
		UIStatusIcon.sprite = SpritesManager.Instance.GetUIIconFor (iconID);
		UIStatusText.color = col;
	}

	void EnterScanMode () {
		// currently two ways, using UI element or using planet trigger this would be safe from overlaps
		if (ScanModeCollider != null) {
			ScanModeCollider.enabled = true;
		}
		// The main collider is turned off while the scan collider is on so taps do not hit both.
		PlanetCollider.enabled = false;
		// freeze planet
		canRotate = false;
		ScannersParent.SetActive (true);
	}
	
	void ExitScanMode () {
		// exit the scan mode
		if (ScanModeCollider != null) {
			ScanModeCollider.enabled = false;
		}
		PlanetCollider.enabled = true;
		// unfreeze planet
		canRotate = true;
		ScannersParent.SetActive (false);
		// Set only on exit, so ScanModeFirstTime stays true for the whole first scan session.
		scanModeFirstTime = false;
	}
	
	public int GetAmountOfResourcesLeftOnPlanet () {
		// RETURN RESOURCES AND POWER
		// resource buckets
		int resourceLeft = 0;
		// cycle through each resource
		PlanetResource[] prc = ResourcesParentObj.GetComponentsInChildren < PlanetResource > ();
		for (int i = 0; i < prc.Length; i++) {
			// Only active resource points count, so collected (deactivated) points are excluded.
			if (prc [i].gameObject.activeInHierarchy) {
				resourceLeft += prc [i].ResourceValue;
			}
		}
		return resourceLeft;
	}
	public int GetInitialResources () {
		return ResourceGenerator.GetTotalResources ();
	}
	public void RotatePlanetLeft () {
		// this is invoked only from gesture handler on planet
		// rotate planet left
		canRotate = true;
		rotationDirection = 1;
		// Gesture spin runs 20 times faster than the idle spin; StopRotating brings it back to 1
		// and also stops the spin.
		rotationMultiplier = 20;
	}
	public void RotatePlanetRight () {
		// this is invoked only from gesture handler on planet
		// rotate planet right
		canRotate = true;
		rotationDirection = -1;
		rotationMultiplier = 20;
	}

	public void StopRotating () {
		// stop planet rotation
		canRotate = false;
		rotationDirection = 1;
		rotationMultiplier = 1;
	}

	public void OnPointerClick (PointerEventData touchData) {
		if(planetSelected != null) {
			planetSelected(this,touchData);
		}
	}
	
	void PlaySoundEffect () {
		audioSource = AudioManager.Instance.PlayAudioClip ("ambient_space",0.2f,true,true,LeanTweenType.linear);
	}
	
	void StopSoundEffect () {
		AudioManager.Instance.StopAudioSource(audioSource,0.5f);
		audioSource = null;
	}

	public bool GetPlanetLockStatus () {
		bool isLocked = true;
		// planetStages is filled only once the planet shows as captured in
		// CheckAndNotifyUserAboutLevels, so a planet not yet captured counts as locked. The planet
		// counts as locked only if every stage is locked; an empty list returns true.
		for (int i = 0; planetStages != null && i < planetStages.Count; i++) {
			if(!Singleton<GameDataManager>.Instance.GetLockStatusOfStage(planetStages[i])) {
				isLocked = false;
				break;
			}
		}
		return isLocked;
	}

	public void AddScannerEntry (GameObject scanner) {
		ScannersList.Add(scanner);
	}

	public void ResetToDefaults () {
		// resetting ui
		UIHeadingCanvas.transform.localScale = startScale;
		ChangeUIAlpha(1);
		PlanetCollider.enabled = true;
		ScanModeCollider.enabled = false;
		// stop sfx
		AudioManager.Instance.StopAudioSource(audioSource,0.5f);
		audioSource = null;
		// return scanners to the pool
		for ( int i = 0; i < ScannersList.Count; i++) {
			GeneralPool.Instance.returnItemToPool(ScannersList[i]);
		}
		ScannersList.Clear();
	}
}
