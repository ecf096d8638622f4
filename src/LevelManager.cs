/*
 * Runs the level flow. Reload builds the scene from CurrentLevel and CurrentSubLevel: it
 * instantiates the current level prefab at the origin and the next prefab at the current level's
 * LevelEndPoint, then spawns the player at the checkpoint or at a reached sub checkpoint.
 * ActivateCheckpoint and ActivateSubCheckpoint advance progress and save it to Storage. On death,
 * StartDeathSequence slows time and fades the camera out, and the fade callback calls Reload,
 * which destroys everything spawned for the last life and rebuilds the scene. Motorcycle, umbrella
 * and gas cloud objects are spawned and tracked here, with per-life flags so each kill or break
 * runs once.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	/// <summary>
	/// Highest level index ever stored; only ActivateCheckpoint raises it, and it never goes down.
	/// </summary>
	private int maxLevelReached;

	public GameObject GasCloudPrefab;
	/// <summary>
	/// At most one gas cloud exists at a time; StartGasCloud reuses this object while it is alive.
	/// </summary>
	private GameObject gasCloudObject;
	
	public GameObject Player;
	public GameObject StuntDoublePrefab;
	public GameObject MotorcyclePrefab;
	public GameObject UmbrellaPrefab;

	public SoundSystem SoundSystem;
	public Rubble Rubble;
	public HintDialog HintDialog;

	/// <summary>
	/// Index into Levels; ActivateCheckpoint persists it and Reload reads it.
	/// </summary>
	public int CurrentLevel;
	/// <summary>
	/// Count of sub checkpoints reached in the current level, where 0 means none; Reload uses it as
	/// a 1-based index into SubLevelCheckpoints.
	/// </summary>
	public int CurrentSubLevel;
	public GameObject[] Levels;

	private GameObject ragdoll;
	private GameObject character;
	/// <summary>
	/// Live instance of Levels[CurrentLevel]; nextLevel is the instance chained after it.
	/// </summary>
	private GameObject currentLevel;
	private GameObject nextLevel;
	private CameraMan cameraMan;
	private CharacterBehaviour characterBehaviour;
	private MotorcycleBehaviour motorcycleBehaviour;
	private GameObject motorcycle;
	/// <summary>
	/// Shared by KillMotorcycle and DismountBike, so only the first of them takes effect in each
	/// life; Reload clears it.
	/// </summary>
	private bool isMotorcycleDead;
	private UmbrellaBehaviour umbrellaBehaviour;
	private GameObject umbrella;
	/// <summary>
	/// The umbrella counterpart of isMotorcycleDead, shared by KillUmbrella and DismountUmbrella.
	/// </summary>
	private bool isUmbrellaDead;
	private BackgroundBehaviour background;

	/// <summary>
	/// Chosen gender, passed to the character, stunt double and ragdoll; Start sets it from
	/// Settings.CharacterId.
	/// </summary>
	private bool isBoy = true;

	public StuntDoubleBehaviour StuntDouble {
		get { return this.stuntDouble; }
	}

	private StuntDoubleBehaviour stuntDouble;
	private ShakeBehaviour shaker;
	
	//Useful for decoupling target to certain classes, such as Gas
	public Transform ActiveTarget {
		get { 
			// The default object is the character, or the ragdoll after StartDeathSequence; once
			// it is inactive, the stunt double's transform is returned instead.
			if (this.defaultGameObject.activeSelf) {
				return this.defaultTransform;
			}

			return this.stuntDoubleTransform;
		}
	}

	public bool IsCharacterHoldingBox {
		get {
			return this.characterBehaviour.IsHoldingBox;
		}
	}

	public bool IsCharacterMoving {
		get {
			// True for any nonzero horizontal speed, in either direction.
			return this.characterBehaviour.CurrentSpeed.x != 0;
		}
	}

	/// <summary>
	/// Makes OnPoisoned fire at most once per life; Reload clears it.
	/// </summary>
	private bool isPoisoned;

	/// <summary>
	/// Set in Awake, so the most recently awakened LevelManager is the one other components reach.
	/// </summary>
	public static LevelManager Instance;
	void Awake() {
		LevelManager.Instance = this;
	}

	/// <summary>
	/// Edit-mode staging instances created by StageAll or StageOne; play mode does not use them.
	/// </summary>
	private System.Collections.Generic.List<GameObject> stagingLevels;

	// Use this for initialization
	void Start () {
		// Camera lookups must come before Reload, which positions cameraMan and reloads its trail.
		this.cameraMan = Camera.main.GetComponent<CameraMan>();
		this.shaker = Camera.main.GetComponent<ShakeBehaviour>();
		this.background = FindObjectOfType<BackgroundBehaviour>();
		
		int characterId = Storage.Instance.Settings.CharacterId;
		// Id 0 selects the boy; any other value selects the girl.
		this.isBoy = characterId == 0;

		// The stunt double is created once and starts inactive. DestroyCurrentObjects never
		// destroys it, so it lives through every reload.
		GameObject stuntDoubleObject = (GameObject)Instantiate(StuntDoublePrefab, Vector3.zero, Quaternion.identity);
		this.stuntDouble = stuntDoubleObject.transform.GetComponent<StuntDoubleBehaviour>();
		this.stuntDoubleTransform = this.stuntDouble.transform;
		this.stuntDouble.SetGender(this.isBoy);
		this.stuntDouble.gameObject.SetActive(false);

		CurrentLevel = Storage.Instance.Settings.CurrentLevel;
		CurrentSubLevel = Storage.Instance.Settings.CurrentSubLevel;
		maxLevelReached = Storage.Instance.Settings.MaxLevelReached;
		
		Storage.Instance.Settings.IsPlayingDemo = 1;

		// Reload builds the level before the camera fades in over it.
		Reload();
		cameraMan.FadeIn();
	}

	/// <summary>
	/// Points ActiveTarget's default at the given object instead of the spawned character.
	/// </summary>
	private void TestSetupDummy(GameObject dummy) {
		this.defaultGameObject = dummy;
		this.defaultTransform = dummy.transform;
	}

	/// <summary>
	/// Order matters here. Old objects are destroyed first, then physics is reset, which also
	/// cancels any slow motion left by StartDeathSequence, and any hint is hidden before the level
	/// is rebuilt.
	/// </summary>
	public void Reload() 
	{
		DestroyCurrentObjects();
		PhysicsParameters.Reset();
		DisableCurrentHint();
		
		currentLevel = (GameObject)Instantiate(GetCurrentLevelPrefab(), Vector3.zero, Quaternion.identity);

		// Any level index above 10 switches to the IntroCinematics scene.
		if (CurrentLevel > 10)
		{
			Application.LoadLevel("IntroCinematics");
		}

		// The checkpoint is found as the child named Checkpoint of the current level instance.
		GameObject checkpoint = GetCurrentLevelCheckpoint();
		Checkpoint checkpointBehaviour = checkpoint.GetComponent<Checkpoint>();
		
		this.SoundSystem.PlayMusic(checkpointBehaviour.Music);
		
		//So that a respawned Character does not collide again with Checkpoint 
		checkpoint.collider2D.enabled = false;
		
		Vector3 characterInitialPosition = checkpoint.transform.position;

		//If player reached a sub checkpoint, the current state must be changed
		//An old sub checkpoint that was already reached must be disabled,
		//especially because it contains layered upon it and it is still visible
		//so the layers must be moved rather then disabled.
		if (this.CurrentSubLevel > 0 && this.CurrentSubLevel <= checkpointBehaviour.SubLevelCheckpoints.Length) {
			// Sub levels outside 1..SubLevelCheckpoints.Length skip this block, and the character
			// spawns at the main checkpoint.
			Trace.Log(TracingOptions.LevelManager, "Currently at sublevel {0}.", this.CurrentSubLevel);
			// CurrentSubLevel is 1-based, so sub level 2 selects element 1.
			CheckpointSubLevel subCheckpoint = checkpointBehaviour.SubLevelCheckpoints[CurrentSubLevel - 1];

			// Lets components on the sub checkpoint, such as OnSubCheckpointInitEnableObjects or
			// OnSubCheckpointInitDisableObjects, restore the puzzle state; DontRequireReceiver
			// lets sub checkpoints without them pass silently.
			subCheckpoint.SendMessage("InitializeSubState", SendMessageOptions.DontRequireReceiver);

			// Deactivates every sub checkpoint already reached, including the one spawned at; with
			// CurrentSubLevel 2, elements 0 and 1 are disabled.
			for (int index = 0; index < this.CurrentSubLevel; ++index) {
				checkpointBehaviour.SubLevelCheckpoints[index].gameObject.SetActive(false);
			}
			
			//Character create on sub state
			characterInitialPosition = subCheckpoint.transform.position;
		}

		//Character created on default checkpoint position
		character = (GameObject)Instantiate(Player, characterInitialPosition, Quaternion.identity);
		// The new character becomes ActiveTarget's default again, replacing any ragdoll from the
		// previous life.
		characterBehaviour = character.GetComponent<CharacterBehaviour>();
		this.defaultGameObject = this.character;
		this.defaultTransform = this.character.transform;

		characterBehaviour.SoundSystem = this.SoundSystem;
		characterBehaviour.SetGender(this.isBoy);

		// LoadNextLevel needs currentLevel set, and ReloadBreadcrumbs needs nextLevel, so these
		// calls must stay in this order.
		LoadNextLevel();
		ReloadBreadcrumbs();
		// Snaps the camera onto the spawn point in x and y while keeping its own z depth.
		cameraMan.transform.position = new Vector3(character.transform.position.x, character.transform.position.y, cameraMan.transform.position.z);

		if (this.background != null) {
			this.background.Reload(this.cameraMan.transform.position.x);
		}

		// New life, so the once-per-life guards are cleared.
		isPoisoned = false;
		isMotorcycleDead = false;
		isUmbrellaDead = false;
	}

	/// <summary>
	/// Called when the player reaches the next level's checkpoint. The character is not respawned;
	/// the level window slides forward. For example, at level 3 the instances for 3 and 4 are live;
	/// afterwards CurrentLevel is 4, instance 3 is destroyed, instance 4 becomes current and level
	/// 5 is placed at its end point.
	/// </summary>
	public void ActivateCheckpoint (Music music) {
		CurrentLevel++;
		CurrentSubLevel = 0;
		Trace.Log(TracingOptions.LevelManager, "Current Level is now: {0}, {1}", CurrentLevel, CurrentSubLevel);

		Storage.Instance.Settings.CurrentLevel = CurrentLevel;
		Storage.Instance.Settings.CurrentSubLevel = CurrentSubLevel;
		// maxLevelReached only ever grows, so replaying earlier levels never lowers it.
		if (CurrentLevel > maxLevelReached) {
			maxLevelReached = CurrentLevel;
			Storage.Instance.Settings.MaxLevelReached = maxLevelReached;
		}
		
		Storage.Instance.Save();

		Destroy(currentLevel);
		currentLevel = nextLevel;
		
		LoadNextLevel();
		ReloadBreadcrumbs();
		
		this.SoundSystem.PlayMusic(music);
	}

	/// <summary>
	/// Each call moves the respawn point one sub checkpoint further, and the count is saved right
	/// away so that Reload and later sessions resume there.
	/// </summary>
	public void ActivateSubCheckpoint(CheckpointSubLevel subCheckpoint) {
		CurrentSubLevel++;
		Trace.Log(TracingOptions.LevelManager, "Current Sub Level is now: {0}", CurrentSubLevel);

		Storage.Instance.Settings.CurrentSubLevel = CurrentSubLevel;
		Storage.Instance.Save();
	}

	public void HitCharacterWithExplosion(Vector2 explosionOrigin, float intensity) {
		// The velocity is the unnormalized vector from the explosion to the character, times
		// intensity, so farther characters fly faster. For example, a character at (3,4), an
		// origin at (0,0) and intensity 2 give velocity (6,8).
		this.character.rigidbody2D.velocity = (Vector2)this.character.transform.position - explosionOrigin;
		this.character.rigidbody2D.velocity *= intensity;
		this.character.GetComponent<MortalBehaviour>().Kill();
	}

	public void KillByPoison() {
		if (!this.isPoisoned) {
			// While the stunt double is active the poison kills it instead; only the character
			// branch sets isPoisoned.
			if (this.stuntDoubleTransform.gameObject.activeSelf) {
				this.stuntDouble.GetComponent<MortalBehaviour>().KillStuntDouble(null);
			} else {
				this.isPoisoned = true;
				characterBehaviour.OnPoisoned();
			}
		}
	}

	public bool RideBike(Transform bikeTransform) {
		// Riding only starts while the character faces right; otherwise nothing is spawned and
		// false is returned.
		if (this.characterBehaviour.IsFacingRight) {
			this.motorcycle = (GameObject)Instantiate(MotorcyclePrefab, bikeTransform.position, Quaternion.identity);
			// The MotorcycleBehaviour lives on the child named MotorcycleBody, and that chassis
			// transform is what the character attaches to.
			Transform chassis = this.motorcycle.transform.FindChild("MotorcycleBody");
			this.motorcycleBehaviour = chassis.GetComponent<MotorcycleBehaviour>();

			this.characterBehaviour.RideBike(chassis);
			return true;
		}

		return false;
	}
	
	public void EndBikeRide() {
		StuntDouble.EndStunt();
	}

	public void KillMotorcycle() {
		if (!this.isMotorcycleDead) {
			// The motorcycle's rigidbody is handed to KillStuntDouble along with the kill.
			this.StuntDouble.GetComponent<MortalBehaviour>().KillStuntDouble(this.motorcycleBehaviour.rigidbody2D);
			this.isMotorcycleDead = true;
		}
	}

	public void DismountBike() {
		if (!this.isMotorcycleDead) {
			this.motorcycleBehaviour.Break();
			this.isMotorcycleDead = true;
		}
	}

	/// <summary>
	/// Unlike RideBike, there is no facing check and no result; a new umbrella is always spawned at
	/// startTransform.
	/// </summary>
	public void RideUmbrella(Transform startTransform) {
		this.umbrella = (GameObject)Instantiate(UmbrellaPrefab, startTransform.position, Quaternion.identity);
		this.umbrellaBehaviour = this.umbrella.GetComponent<UmbrellaBehaviour>();

		this.characterBehaviour.RideUmbrella(this.umbrella.transform);
	}

	public void EndUmbrellaRide() {
		// The achievement check runs before the stunt ends.
		umbrellaBehaviour.UnlockAchievementIfNecessary();
		this.StuntDouble.EndStunt();
	}

	public void KillUmbrella() {
		if (!this.isUmbrellaDead) {
			this.StuntDouble.GetComponent<MortalBehaviour>().KillStuntDouble(this.umbrellaBehaviour.rigidbody2D);
			this.isUmbrellaDead = true;
		}
	}

	public void DismountUmbrella() {
		if (!this.isUmbrellaDead) {
			this.umbrellaBehaviour.BreakAndFlyAway();
			this.isUmbrellaDead = true;
		}
	}

	/// <summary>
	/// Death flow: the ragdoll becomes ActiveTarget's default and any live vehicle breaks. Time
	/// slows, the pause menu stays off until OnFadingOutCompleted re-enables it, and the camera
	/// fade-out then triggers the reload.
	/// </summary>
	public void StartDeathSequence(Ragdoll ragdoll) {
		ragdoll.SetGender(this.isBoy);
		this.ragdoll = ragdoll.gameObject;

		this.defaultGameObject = this.ragdoll;
		this.defaultTransform = this.ragdoll.transform;

		if (this.motorcycle != null) {
			this.motorcycleBehaviour.Break();
		}

		if (this.umbrella != null) {
			this.umbrellaBehaviour.Break();
		}

		PhysicsParameters.TurnOnSlowMotion();

		InputController.DisablePauseMenu();
		
		// The character object still exists here; DestroyCurrentObjects removes it only during the
		// later Reload.
		this.SoundSystem.InternalUpdate(PlayerState.Idle, this.character.transform.position);
		this.SoundSystem.FadeMusicOutFast();
		this.SoundSystem.PlayDeathSound();

		cameraMan.FadeOut(OnFadingOutCompleted);
	}

	/// <summary>
	/// Runs when the death fade-out finishes. Reload also resets physics, which ends the slow
	/// motion.
	/// </summary>
	private void OnFadingOutCompleted() {
		Reload();

		InputController.EnablePauseMenu();
		cameraMan.FadeIn();
	}

	/// <summary>
	/// Chains the next level at the current level's LevelEndPoint. With 12 prefabs, CurrentLevel 10
	/// loads index 11, and CurrentLevel 11 loads nothing. The end point is returned either way.
	/// </summary>
	private Transform LoadNextLevel() {

		Transform endPoint = currentLevel.transform.FindChild("LevelEndPoint");
		if (CurrentLevel < Levels.Length - 1) {
			nextLevel = (GameObject)Instantiate(GetNextLevelPrefab(), endPoint.position, Quaternion.identity);
			Trace.Log(TracingOptions.LevelManager, "Loading Next Level: {0}", nextLevel.name);

			//Enables checkpoint collider of next level
			GameObject checkpoint = GetNextLevelCheckpoint();
			// Reload disables the current level's checkpoint collider, so the next level's
			// collider is switched on explicitly to make it reachable.
			checkpoint.collider2D.enabled = true;
		}

		return endPoint;
	}

	private GameObject GetCurrentLevelPrefab() {
		return Levels[CurrentLevel];
	}

	private GameObject GetNextLevelPrefab() {
		// Valid only while CurrentLevel + 1 < Levels.Length, which LoadNextLevel checks before
		// calling.
		return Levels[CurrentLevel + 1];
	}

	private GameObject GetCurrentLevelCheckpoint() {
		return currentLevel.transform.FindChild("Checkpoint").gameObject;
	}

	private GameObject GetNextLevelCheckpoint() {
		return nextLevel.transform.FindChild("Checkpoint").gameObject;
	}
	
	/// <summary>
	/// Trail data loaded from current and next level allows to reload background and camera parallax objects
	/// </summary>
	void ReloadBreadcrumbs() {
		// A background is optional, but a CameraMan on the main camera is required.
		if (this.background != null) {
			this.background.ReloadTrail(currentLevel, nextLevel);
		}
		this.cameraMan.ReloadTrail(currentLevel, nextLevel);
	}

	/// <summary>
	/// Gathers every T component under the current level, and under the next one if it exists, into
	/// a local list. The list is sorted only when both levels contribute, which relies on T being
	/// comparable.
	/// </summary>
	void LoadTrailBreadcrumbs<T>() where T : Component {	
		System.Collections.Generic.List<T> crumbs = null;
		
		T[] currentLevelCrumbs = currentLevel.transform.GetComponentsInChildren<T>();
		T[] nextLevelCrumbs = null;
		
		if (nextLevel != null) {
			nextLevelCrumbs = nextLevel.transform.GetComponentsInChildren<T>();
		}
		
		if (currentLevelCrumbs != null) {
			if (nextLevelCrumbs == null) {
				crumbs = new System.Collections.Generic.List<T>(currentLevelCrumbs);
			} else {
				crumbs = new System.Collections.Generic.List<T>(currentLevelCrumbs.Length + nextLevelCrumbs.Length);
				crumbs.AddRange(currentLevelCrumbs);
				crumbs.AddRange(nextLevelCrumbs);
				
				crumbs.Sort();
			}
		}
	}

	public void OnDrawGizmos() {
		if (this.character != null) {
			Gizmos.color = Color.cyan;
		}
	}

	/// <summary>
	/// Destroys everything spawned for one life plus both level instances, nulling each field so
	/// that later null checks see it gone. The stunt double is left alone.
	/// </summary>
	private void DestroyCurrentObjects() {
		if (ragdoll != null) {
			Destroy(ragdoll);
			ragdoll = null;
		}
		if (character != null) {
			Destroy(character);
			character = null;
		}
		if (this.motorcycle != null) {
			Destroy(this.motorcycle);
			this.motorcycle = null;
			this.motorcycleBehaviour = null;
		}
		if (this.umbrella != null) {
			Destroy(this.umbrella);
			this.umbrella = null;
			this.umbrellaBehaviour = null;
		}
		if (this.gasCloudObject != null) {
			Destroy(gasCloudObject);
			gasCloudObject = null;			
		}
		if (nextLevel != null) {
			Destroy(nextLevel);
			nextLevel = null;
		}
		if (currentLevel != null) {
			Destroy(currentLevel);
			currentLevel = null;
		}
	}

	public GasCloudBehaviour StartGasCloud() {
		// A cloud is spawned only if none exists; otherwise the existing one is returned
		// unchanged.
		if (this.gasCloudObject == null) {
			Vector3 position = this.character.transform.position;
			// The cloud spawns 21 units left of the character, at the trail height; a character at
			// x=100 puts it at x=79 with y taken from GetTrailY(79).
			position.x -= 21;
			position.y = BackgroundBehaviour.Instance.GetTrailY(position.x);

			this.gasCloudObject = (GameObject)Instantiate(GasCloudPrefab, position, Quaternion.identity);
		}
		
		return gasCloudObject.GetComponent<GasCloudBehaviour>();
	}

	public void StopGasCloud() {
		if (this.gasCloudObject != null) {
			GasCloudBehaviour behaviour = gasCloudObject.GetComponent<GasCloudBehaviour>();
			// Only the behaviour is disabled; the cloud object stays in the scene until
			// DisposeGasCloud or the next Reload.
			behaviour.enabled = false;
		}
	}

	public void FastForwardGasCloud() {
		if (gasCloudObject != null) {
			// Uses the same 21-unit offset and trail height as StartGasCloud, and does nothing
			// when no cloud exists.
			Vector3 position = this.character.transform.position;
			position.x -= 21;
			position.y = BackgroundBehaviour.Instance.GetTrailY(position.x);

			gasCloudObject.transform.position = position;			
		}
	}

	public void DisposeGasCloud() {
		if (gasCloudObject != null) {
			Destroy(gasCloudObject);
			gasCloudObject = null;
		}
	}

	public void ToggleCharacter() {
		// The flip is not written back to Storage. The stunt double is updated only while a
		// character exists.
		this.isBoy = !this.isBoy;

		if (this.character != null) {
			this.characterBehaviour.SetGender(this.isBoy);
			if (this.stuntDouble != null) {
				this.stuntDouble.SetGender(this.isBoy);
			}
		}
	}

	public void ShakeCamera(float duration) {
		this.shaker.Shake(duration);
	}

	public void FadeOutTheEnd() {
		// Fades out over 8, then switches to the IntroCinematics scene.
		this.cameraMan.FadeOut(8, () =>
		{
			Application.LoadLevel("IntroCinematics");
		});
	}

	public void SetupCurrentHint(Sprite panelA, Sprite panelB, Sprite panelC, int panelOrderA, int panelOrderB, int panelOrderC)
	{
		this.HintDialog.SetupCurrentHint(panelA, panelB, panelC, panelOrderA, panelOrderB, panelOrderC);
	}

	public void DisableCurrentHint() {		
		this.HintDialog.DisableCurrentHint();
	}

	/// <summary>
	/// Edit-mode preview that lays out every level in order from the origin, each at the previous
	/// level's LevelEndPoint, the same placement LoadNextLevel uses.
	/// </summary>
	public void StageAll() {

		this.DestroyCurrentObjectsInEditMode();

		stagingLevels = new System.Collections.Generic.List<GameObject>(this.Levels.Length);
		Vector3 stagingStartPoint = Vector3.zero;

		foreach (GameObject level in this.Levels) {
			GameObject stagingLevel = (GameObject)Instantiate(level, stagingStartPoint, Quaternion.identity);

			stagingStartPoint = stagingLevel.transform.FindChild("LevelEndPoint").position;
			stagingLevels.Add(stagingLevel);
		}
	}

	public void StageOne(int levelIndex) {

		this.DestroyCurrentObjectsInEditMode();

		stagingLevels = new System.Collections.Generic.List<GameObject>(1);
		// Places a single level at the origin; levelIndex must be within Levels.
		GameObject stagingLevel = (GameObject)Instantiate(this.Levels[levelIndex], Vector3.zero, Quaternion.identity);

		stagingLevels.Add(stagingLevel);
	}

	private void DestroyCurrentObjectsInEditMode() {
		if (stagingLevels != null) {
			foreach (GameObject stagingLevel in stagingLevels) {
				// DestroyImmediate is used because Destroy cannot be used in edit mode, where
				// these staging objects live.
				GameObject.DestroyImmediate(stagingLevel);
			}

			stagingLevels.Clear();
			stagingLevels = null;
		}
	}

	/// <summary>
	/// The character, or the ragdoll after death; ActiveTarget returns its transform while it is
	/// active.
	/// </summary>
	private GameObject defaultGameObject;
	private Transform defaultTransform;
	private Transform stuntDoubleTransform;
}
