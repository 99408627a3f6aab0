/*
 * Runs one game level as a scene-wide singleton: it tracks resource counts, level objects, active
 * bonuses, goals and elapsed time, and turns the mouse position into hover calls on level objects.
 * Init runs from the first OnEnable. It builds the state, creates the level UI and subscribes to
 * dispatcher events that keep the level-object list and the started flag current. Drops, goal
 * completion and bonus activation arrive as public calls from other scripts. CompleteLevel scores
 * the run, reports to the storyline and consumes spent inventory bonuses, while gathered items
 * stay in memory until CommitGatheredItems writes them to the profile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Level : MonoBehaviour {
	/// <summary>
	/// Set by Init and cleared only by OnDestroy of that same instance; the Instance property
	/// returns it.
	/// </summary>
	private static Level _Instance;
	private Road _Road;

	[SerializeField]
	private bool _Underwater = false;

	[SerializeField]
	private float _LevelTimeForGold;
	/// <summary>
	/// Each achievement asset is paired with the current profile's result object, and Update sets
	/// Complete on these results directly before saving the profile.
	/// </summary>
	private Achievement charmedAchievement;
	private Profile.AchievementResult charmedAchievementResult;
	private Achievement clickAchievement;
	private Profile.AchievementResult clickAchievementResult;
	private Achievement funAchievement;
	private Profile.AchievementResult funAchievementResult;

	[SerializeField]
	private List<LevelResource> LevelResources;

	[SerializeField]
	private AllowedLevelObjectPrefabs _AllowedLevelObjectPrefabs;

	[SerializeField]
	private AvailableLevelInventoryBonuses InventoryBonuses;

	private LevelUI _LevelUI;
	/// <summary>
	/// The level object under the cursor whose mouse releases count toward the click achievement;
	/// clickCount resets whenever this changes.
	/// </summary>
	private LevelObject clickLevelObject;
	private int clickCount;

	[SerializeField]
	private Fog _Fog;

	[SerializeField]
	private AudioData ambientAudioData;

	[SerializeField]
	private AudioData ambientAudioData2;

	[SerializeField]
	private AudioData ambientAudioData3;

	[SerializeField]
	private DialogManager _DialogUI;

	private HashSet<OnLevelBonuses> _onLevelBonuses;
	private HashSet<LevelUnitsSpawnPoints> _spawnPoints;

	private float charmedTime;
	private bool complete;
	private AudioData completeAudioData;
	/// <summary>
	/// Inventory items and drops gathered during play are kept here until CommitGatheredItems
	/// copies them into the profile.
	/// </summary>
	private List<InventoryItem> _gatheredInventoryItems;

	private List<GatheredLevelDrop> _gatheredDrops;

	private float _CurrentLevelTime;
	private TaskManager _TaskManager;
	private List<LevelBonus> _ActiveBonuses;
	/// <summary>
	/// Every bonus activated this level, including ones later deactivated; CompleteLevel uses it to
	/// decide which consumables to spend.
	/// </summary>
	private HashSet<LevelBonus> _UsedBonuses;
	private bool _Started;
	private bool _Paused;
	private List<LevelGoal> _Goals;
	private List<LevelObject> _LevelObjects;
	private IOnLevelMouseHandler _ActiveMouseHandler;
	private bool _MouseIsOnUI;
	/// <summary>
	/// Caches the IOnLevelMouseHandler found on each collider, storing null for colliders without
	/// one, so GetComponent runs once per collider.
	/// </summary>
	private Dictionary<Collider2D, IOnLevelMouseHandler> _OnLevelMouseHandlerByCollider;
	public static Level Instance {
		get {
			return _Instance;
		}
	}

	public ContextMenu ContextMenu {
		get {
			return _LevelUI.ContextMenu;
		}
	}

	public Road Road {
		get {
			return _Road;
		}
	}

	public bool Underwater {
		get {
			return _Underwater;
		}
	}

	public float LevelTimeForGold {
		get {
			// Base gold time plus the AdditionalTime of every active LevelTimeBonus, e.g. 120 with
			// one 30-second bonus gives 150; the shared set avoids an allocation per read and
			// exists only after Init.
			var result = _LevelTimeForGold;
			GetActiveBonuses<LevelTimeBonus>(ref _levelTimeBonuses);
			foreach (var levelTimeBonus in _levelTimeBonuses) {
				result += levelTimeBonus.AdditionalTime;
			}
			return result;
		}
	}
	public List<InventoryItem> GatheredInventoryItems {
		get {
			return _gatheredInventoryItems;
		}
	}

	public float CurrentLevelTime {
		get {
			return _CurrentLevelTime;
		}
	}

	public bool Started {
		get {
			return _Started;
		}
	}

	public bool MouseIsOnUI {
		get {
			return _MouseIsOnUI;
		}
		set {
			_MouseIsOnUI = value;
		}
	}

	public TaskManager TaskManager {
		get { return _TaskManager; }
	}

	public Fog Fog {
		get { return _Fog; }
	}

	public DialogManager DialogUI {
		get { return _DialogUI; }
	}

	public LevelUI LevelUi {
		get { return _LevelUI; }
	}

	void OnEnable ()
	{
		// The first Level to enable runs Init. A second Level destroys only its own component, not
		// its GameObject, and re-enabling the registered instance does nothing.
		if (_Instance == null)
		{
			Init ();
		}
		else if (_Instance != this)
		{
			Destroy (this);
		}
	}

	public void OnDestroy ()
	{
		// Only the registered instance unsubscribes and clears shared state, so destroying a
		// rejected duplicate leaves the live level untouched.
		if (_Instance != this)
		{
			return;
		}
	    if (SceneSingleton<GameEventDispatcher>.Instance != null)
	    {
	        SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelTaskStarted, LevelTaskStarted);
	        SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectEnable, LevelObjectAwake);
	        SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelObjectDisable, LevelObjectDestroy);
            SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelTaskStarted, LevelTaskStarted);
	    }

	    if (SceneSingleton<GameCursorManager>.Instance != null)
	    {
	        SceneSingleton<GameCursorManager>.Instance.ShowCursor(null);
	    }

		_Instance = null;
		// Restores normal time in case the level was left paused with timeScale 0.
		Time.timeScale = 1f;
	}
	float deltaTime;
	public void Update()
	{
		// Moving average of unscaled frame time that moves 10% toward the latest frame, e.g. 0.016
		// and a 0.026 frame give 0.017.
		deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

		// This check runs before the pause and complete guard, so the achievement can unlock on a
		// paused or finished level once realtimeSinceStartup minus ProfileManager.TimeInGame
		// reaches 3600 seconds.
		if ((!funAchievementResult.Complete) && Time.realtimeSinceStartup - ProfileManager.TimeInGame >= 3600){
			funAchievementResult.Complete = true;
			ProfileManager.GetCurrentProfile ().NewInAchievements = true;
			if(SceneSingleton<ProfileManager>.Instance != null){
				SceneSingleton<ProfileManager>.Instance.Save();
			}
			if (AchievementsPopup.Instance != null){
				AchievementsPopup.Instance.Show(funAchievement);
			}
		}

		if (!_Paused && !complete)
		{
			// Accumulates scaled time while the level runs with no task started; at 30 seconds the
			// achievement completes and its Complete flag stops further counting.
			if((!charmedAchievementResult.Complete) && !Started){
				charmedTime+=Time.deltaTime;
				if(charmedTime >= 30f){
					charmedAchievementResult.Complete = true;
					ProfileManager.GetCurrentProfile().NewInAchievements = true;
					if(SceneSingleton<ProfileManager>.Instance != null){
						SceneSingleton<ProfileManager>.Instance.Save();
					}
					if (AchievementsPopup.Instance != null){
						AchievementsPopup.Instance.Show(charmedAchievement);
					}
				}
			}
			if (_Started)
			{
				// Level time advances only after the first task starts and stops while paused or
				// complete; CompleteLevel compares it with LevelTimeForGold.
				_CurrentLevelTime += Time.deltaTime;
			}
			// Check by mouse handlers
			if (!_MouseIsOnUI)
			{
				// A zero-length raycast with a zero direction returns every 2D collider
				// overlapping the cursor point.
				var mousePosition2d = new Vector2(Camera.main.ScreenToWorldPoint (Input.mousePosition).x, Camera.main.ScreenToWorldPoint (Input.mousePosition).y);
				var pointUnderMouse = Physics2D.RaycastAll (mousePosition2d, Vector2.zero, 0f);

				// Picks the handler with the highest GetOrder, e.g. orders 2 and 5 select the 5.
				// Ties keep the first hit, and handlers with order -1 or lower are never chosen.
				var maxOrder = -1;
				IOnLevelMouseHandler onLevelMouseHandler = null;
				for (var i = 0; i < pointUnderMouse.Length; i++){
					var raycastHit2D = pointUnderMouse[i];
					if (!_OnLevelMouseHandlerByCollider.ContainsKey (raycastHit2D.collider)){
						_OnLevelMouseHandlerByCollider.Add (raycastHit2D.collider, raycastHit2D.collider.GetComponent<IOnLevelMouseHandler> ());
					}
					var onLevelMouseHandlerByCollider = _OnLevelMouseHandlerByCollider [raycastHit2D.collider];

					if (onLevelMouseHandlerByCollider != null) {
						var elementOrder = onLevelMouseHandlerByCollider.GetOrder();
						if (elementOrder > maxOrder) {
							maxOrder = elementOrder;
							onLevelMouseHandler = onLevelMouseHandlerByCollider;
						}
					}
				}
				// Null when nothing was hit or the winning handler is not a LevelObject.
				var hoverLevelObject = onLevelMouseHandler as LevelObject;

				if(!clickAchievementResult.Complete){
					// Moving to another object, or off every object, resets the count, so ten
					// releases must land on one object. A release on the frame the hover changes
					// is not counted.
					if(clickLevelObject != hoverLevelObject){
						clickLevelObject = hoverLevelObject;
						clickCount = 0;
					}
					else{
						if(clickLevelObject != null){
							if(Input.GetMouseButtonUp (0)){clickCount++;}
							if(clickCount >= 10){
								clickAchievementResult.Complete = true;
								ProfileManager.GetCurrentProfile().NewInAchievements = true;
								if(SceneSingleton<ProfileManager>.Instance != null){
									SceneSingleton<ProfileManager>.Instance.Save();
								}
								if (AchievementsPopup.Instance != null){
									AchievementsPopup.Instance.Show(clickAchievement);
								}
							}
						}
					}
				}

				// MouseOut goes to the previous handler only on a change, while MouseOver is sent
				// every frame the handler stays active. While MouseIsOnUI is true this block is
				// skipped, so the current handler gets neither call.
				if (onLevelMouseHandler != _ActiveMouseHandler) {
					if (_ActiveMouseHandler != null) {
						_ActiveMouseHandler.MouseOut ();
					}
					_ActiveMouseHandler = onLevelMouseHandler;			
	            }
	            if (_ActiveMouseHandler != null)
	            {
	                _ActiveMouseHandler.MouseOver();
	            }
			}
		}
	}

	public bool HasResource(string resourceType)
	{
		return GetLevelResource (resourceType) != null;
	}

	public int GetResourceCount (string resourceType)
	{
		var levelResource = GetLevelResource (resourceType);

		// Returns 0 for a resource the level does not track.
		if (levelResource != null && levelResource.GetResourceType () == resourceType)
		{
			return levelResource.ResourceCount;
		}

		return 0;
	}

	public int GetResourceCount(GameObject resourcePrefab)
	{
		// The prefab's name is used as the resource type key.
		return GetResourceCount(resourcePrefab.name);
	}

	public AvailableLevelInventoryBonuses GetInventoryBonuses()
	{
		return InventoryBonuses;
	}

	public void ModifyResourceCount (string resourceType, int count)
	{
		var levelResource = GetLevelResource (resourceType);

		// An unknown type gets a new entry starting at 0; count is then added as given, with no
		// clamping.
		if (levelResource == null) {
			levelResource = new LevelResource ();
			levelResource.SetResourceType (resourceType);
			levelResource.ResourceCount = 0;
			LevelResources.Add (levelResource);
		}

		levelResource.ResourceCount += count;
		if (SceneSingleton<GameEventDispatcher>.Instance != null)
		{
		    // Listeners receive the LevelResource itself as the event target.
		    SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.ResourceValueChanged, levelResource));
		}
	}

	public int GetResourceProductionCount (string resourceType)
	{
		var resourceProduction = 0;
		// Sums the fixed drop counts of the named resource over every registered level object,
		// skipping drops counted as a percent of production; objects with no producing drops add
		// 0.
		foreach (var levelObject in _LevelObjects) {
			var dropsToProduce = levelObject.GetProducingDrops ();
			if (dropsToProduce != null) {
				foreach (var drop in dropsToProduce) {
					if (drop.Name == resourceType && drop.CountType != DropCountType.PercentOfProduction) {
						resourceProduction += drop.GetDropCount ();
					}
				}
			}
		}
		return resourceProduction;
	}

	public bool IsPrefabAllowed(GameObject prefab)
	{
		return _AllowedLevelObjectPrefabs.IsPrefabAllowed (prefab);
	}

	public void AddDrop (Drop drop)
	{
	    // Announces the gathered type and count before any resource entry or panel is touched.
	    if (SceneSingleton<GameEventDispatcher>.Instance != null)
	    {
	        SceneSingleton<GameEventDispatcher>.Instance
	            .DispatchEvent(new GameEvent(GameEventType.ResourceGathered, new GatheredDrop(drop.ResourceType, drop.DropCount)));
	    }
		// The first drop of an untracked resource adds an entry built from the drop's GameObject
		// with count 0; this method does not change the count.
		if (GetLevelResource (drop.ResourceType) == null) {
			var levelResource = new LevelResource ();
			levelResource.SetResourcePrefab (drop.gameObject);
			levelResource.ResourceCount = 0;
			LevelResources.Add (levelResource);
		}

		// Inventory drops play their disappear animation and reach the gathered items later
		// through the coroutine.
		if (drop is InventoryDrop) {
			drop.GetAnimation ().Play ("Dissappear");
			StartCoroutine(AddInventoryItem(drop));
		}

		// Bonus drops go to the bonus panel. Resource drops go to the main panel if it already
		// shows that type, and to the additional panel otherwise.
		if (drop is BonusDrop)
		{
			_LevelUI.BonusPanel.AddDrop (drop);
		}
		else if(drop is ResourceDrop)
		{
			if(_LevelUI.MainResourcePanel.ResourceIsInPanel(drop.ResourceType))
			{
				_LevelUI.MainResourcePanel.AddDrop (drop);
			}
			else{
				_LevelUI.AdditionalResourcePanel.AddDrop (drop);
			}
		}
	}

	public bool IsGoalComplete (int goalIndex)
	{
		// goalIndex must be a valid index into the goals found on this GameObject.
		return _Goals[goalIndex].IsComplete();
	}

	public void OnGoalComplete ()
	{
		// Called when any one goal completes; the level ends only when every goal reports
		// complete.
		foreach (var goal in _Goals)
		{
			if (!goal.IsComplete())
			{
				return;
			}
		}

		CompleteLevel ();
	}

	public bool IsComplete ()
	{
		return complete;
	}

	private void CompleteLevel ()
	{
		if(SceneSingleton<AudioManager>.Instance != null)
		{
			SceneSingleton<AudioManager>.Instance.PlaySound (completeAudioData);
		}
		ContextMenu.HideTooltip ();
			
		// Setting complete stops the timer, the charmed count and mouse handling in Update.
		complete = true;
	    if (SceneSingleton<GameEventDispatcher>.Instance != null)
	    {
	        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelEnd, this));
	    }

	    var goldForTime = false;
	    // Campaign runs earn 2000 gold, or 10000 plus 100 per second left under LevelTimeForGold.
	    // For example, a 120-second target finished in 90.5 seconds adds round(29.5 × 100) = 2950.
	    // Other modes always get 10000 plus the whole target × 100.
	    var gold = 2000;
	    var goldForTimeNum = 0;
		if (ProfileManager.GetCurrentProfile ().GameMode == GameMode.Campaign) {
			if(CurrentLevelTime < LevelTimeForGold){
				gold = 10000;
				goldForTime = true;
				goldForTimeNum = Mathf.RoundToInt ((LevelTimeForGold - CurrentLevelTime) * 100);
			}
		} else {
			gold = 10000;
			goldForTime = true;
			goldForTimeNum = Mathf.RoundToInt (LevelTimeForGold * 100);
		}

		var scoresFromResources = 0;
		// Each resource adds its final count times its score modifier.
		foreach (var levelResource in LevelResources)
		{
			scoresFromResources += levelResource.ResourceCount*levelResource.GetScoresModifier ();
		}

		if (SceneSingleton<StorylineManager>.Instance != null)
		{
            // The storyline receives the sum of base gold, time gold and resource score.
            SceneSingleton<StorylineManager>.Instance.CompleteCurrentLevel(goldForTime, gold + goldForTimeNum + scoresFromResources);
		}

		_LevelUI.StatisticsWindow.Show (gold, goldForTimeNum, scoresFromResources, _CurrentLevelTime, goldForTime);


		// Without configured inventory bonuses nothing is consumed, but the statistics window has
		// already been shown.
		if (InventoryBonuses == null) {
			return;
		}
		// A consumable bonus costs one item if it is equipped in the profile or was activated this
		// level; one that is both equipped and used still costs only one.
		foreach (var levelBonus in InventoryBonuses.Bonuses) {
			if (levelBonus.GetInventoryItem ().IsConsumable () && (ProfileManager.GetCurrentProfile ().IsItemEquipped (levelBonus.GetInventoryItem ().GetItemType ()) || _UsedBonuses.Contains (levelBonus))) {
				ProfileManager.GetCurrentProfile ().ConsumeInventoryItem (levelBonus.GetInventoryItem ().GetItemType (), 1);
			}
		}
	}

	public void AddDropGathered(int LevelObjectDropsId, string dropName, int dropCount)
	{
		_gatheredDrops.Add(new GatheredLevelDrop(LevelObjectDropsId, dropName, dropCount));
	}

	private IEnumerator AddInventoryItem(Drop inventoryDrop)
	{
		// WaitForSeconds uses scaled time, so a pause with timeScale 0 holds the items back until
		// play resumes.
		yield return new WaitForSeconds(0.3f);
		// Adds the same item once per unit of DropCount; a count of 0 adds nothing.
		for (int i = 0; i < inventoryDrop.DropCount; i++)
		{
			_gatheredInventoryItems.Add((inventoryDrop as InventoryDrop).InventoryItem);
		}
	}

	public void CommitGatheredItems ()
	{
		// Writes every gathered item and drop to the current profile, then saves if a
		// ProfileManager exists in the scene.
		foreach(var item in _gatheredInventoryItems) {
			ProfileManager.GetCurrentProfile ().AddInventoryItem (item.GetItemType(), item.IsConsumable());
		}

		foreach(var levelDrop in _gatheredDrops) {
			ProfileManager.GetCurrentProfile().AddDropGathered(levelDrop.ID, levelDrop.Name, levelDrop.Count);
		}

		if(SceneSingleton<ProfileManager>.Instance != null)
		{
			SceneSingleton<ProfileManager>.Instance.Save ();
		}
	}

	public void ActivateBonus (LevelBonus bonus)
	{
		// Active bonuses are a list, so activating one twice stores it twice, while the used set
		// keeps a single entry.
		_ActiveBonuses.Add (bonus);
		_UsedBonuses.Add (bonus);
	    if (SceneSingleton<GameEventDispatcher>.Instance != null)
	    {
	        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.BonusActivated, bonus));
	    }
	}

	public void DeactivateBonus (LevelBonus bonus)
	{
		// List.Remove drops only the first occurrence, and the bonus stays in _UsedBonuses.
		_ActiveBonuses.Remove (bonus);
	    if (SceneSingleton<GameEventDispatcher>.Instance != null)
	    {
	        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.BonusDeactivated, bonus));
	    }
	}

	public void GetActiveBonuses<T>(ref HashSet<T> result) where T : LevelBonus
	{
		// Fills the caller's set instead of returning a new one; the Unity bool conversion skips
		// destroyed bonuses.
		result.Clear ();
		foreach (var bonus in _ActiveBonuses) {
			var typedBonus = bonus as T;
			if (typedBonus) {
				result.Add (typedBonus);
			}
		}
	}

	public void GetActiveBonuses<T>(LevelObject targetObject, ref HashSet<T> result, string targetState = null) where T : LevelBonus
	{
		result.Clear ();
		foreach (var bonus in _ActiveBonuses)
		{
			var typedBonus = bonus as T;
			if (typedBonus)
			{
				// Bonuses of type T that are not a ModificatorBonus apply to every object. A
				// ModificatorBonus is kept only if it reports affecting targetObject in
				// targetState.
				if (!(bonus is ModificatorBonus) || ((bonus as ModificatorBonus).IsLevelObjectAffected (targetObject, targetState))) {
					result.Add (typedBonus);
				}
			}
		}
	}
	
	public void GetActiveBonuses<T>(LevelBonus targetBonus, ref HashSet<T> result) where T : LevelBonus
	{
		result.Clear ();
		foreach (var bonus in _ActiveBonuses)
		{
			var typedBonus = bonus as T;
			if (typedBonus)
			{
				// Unlike the overload above, only BonusModificatorBonus instances that affect
				// targetBonus are returned; other bonuses of type T are left out.
				if (bonus is BonusModificatorBonus && ((bonus as BonusModificatorBonus).IsBonusAffected (targetBonus))) {
					result.Add (typedBonus);
				}
			}
		}
	}

	public bool Paused {
		set {
			if(SceneSingleton<AudioManager>.Instance != null)
			{
				if(value)
				{
					SceneSingleton<AudioManager>.Instance.PauseAudio();
				}
				else
				{
					SceneSingleton<AudioManager>.Instance.ResumeAudio();
				}
			}
			_Paused = value;
			// timeScale 0 freezes Time.deltaTime, scaled coroutine waits and physics steps across
			// the whole scene.
			Time.timeScale = _Paused ? 0 : 1;
		}
		get {
			return _Paused;
		}
	}

	public void GetLevelObjects (ref HashSet<LevelObject> result)
	{
		result.Clear ();
		for (var i = 0; i < _LevelObjects.Count; i++)
		{
			var levelObject = _LevelObjects[i];
			// Only registered objects that are active and enabled go into the caller's cleared
			// set.
			if (levelObject.isActiveAndEnabled) {
				result.Add (levelObject);
			}
		}
	}

	public void GetLevelObjectsOfType (string type, ref HashSet<LevelObject> result)
	{
		result.Clear ();
		for (var i = 0; i < _LevelObjects.Count; i++)
		{
			var levelObject = _LevelObjects[i];
			if (levelObject.isActiveAndEnabled && levelObject.LevelObjectType == type) {
				result.Add (levelObject);
			}
		}
	}

	public void AddSpawnPoints(LevelUnitsSpawnPoints levelUnitsSpawnPoints)
	{
		// The HashSet ignores duplicate registration, and HasSpawnPoints only reports whether any
		// entries remain.
		_spawnPoints.Add(levelUnitsSpawnPoints);
	}

	public void RemoveSpawnPoints(LevelUnitsSpawnPoints levelUnitsSpawnPoints)
	{
		_spawnPoints.Remove(levelUnitsSpawnPoints);
	}

	public bool HasSpawnPoints()
	{
		return _spawnPoints.Count > 0;
	}

	public void AddOnLevelBonus(OnLevelBonuses onLevelBonuses)
	{
		_onLevelBonuses.Add(onLevelBonuses);
	}

	public void RemoveOnLevelBonus(OnLevelBonuses onLevelBonuses)
	{
		_onLevelBonuses.Remove(onLevelBonuses);
	}

	public bool HasOnLevelBonuses()
	{
		return _onLevelBonuses.Count > 0;
	}
	
	private LevelResource GetLevelResource (string resourceType)
	{
		// Linear search that returns the first entry whose type equals resourceType, or null.
		for(var i = 0 ; i < LevelResources.Count ; i ++)
		{
			var levelResource = LevelResources[i];
			if (levelResource.GetResourceType () == resourceType) {
				return levelResource;
			}
		}
		return null;
	}
	HashSet<LevelTimeBonus> _levelTimeBonuses;
	private void Init()
	{
		_levelTimeBonuses = new HashSet<LevelTimeBonus>();
		completeAudioData = Resources.Load<AudioData>("LevelComplete");


		// Three achievements are loaded by asset name from Resources, each paired with the
		// profile's stored result.
		charmedAchievement = Resources.Load<Achievement>("Achievement64");
		charmedAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(charmedAchievement.name);
		funAchievement = Resources.Load<Achievement>("Achievement65");
		funAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(funAchievement.name);
		clickAchievement = Resources.Load<Achievement>("Achievement66");
		clickAchievementResult = ProfileManager.GetCurrentProfile().GetAchievementResult(clickAchievement.name);

		charmedTime = 0;

		_onLevelBonuses = new HashSet<OnLevelBonuses>();
		_spawnPoints = new HashSet<LevelUnitsSpawnPoints>();

		_Instance = this;
		_Started = false;
		// Going through the property resets timeScale to 1 and resumes audio.
		Paused = false;
		_CurrentLevelTime = 0f;
		_OnLevelMouseHandlerByCollider = new Dictionary<Collider2D, IOnLevelMouseHandler> ();
		_Road = gameObject.GetComponent<Road> ();
		_ActiveBonuses = new List<LevelBonus> ();
		_UsedBonuses = new HashSet<LevelBonus> ();
		_Goals = new List<LevelGoal> (gameObject.GetComponents<LevelGoal> ());
		_gatheredInventoryItems = new List<InventoryItem> ();

		_gatheredDrops = new List<GatheredLevelDrop>();

		if (InventoryBonuses != null)
		{
			foreach (var levelBonus in InventoryBonuses.Bonuses)
			{
				// Equipped bonuses that are not of type ActiveBonus are switched on at load;
				// ActiveBonus ones are left off here.
				if (levelBonus.GetBonusType() != BonusType.ActiveBonus && ProfileManager.GetCurrentProfile().IsItemEquipped(levelBonus.GetInventoryItem().GetItemType()))
				{
					ActivateBonus(levelBonus);
				}
			}
		}
		_LevelObjects = new List<LevelObject>();
		if (_Fog != null)
		{
			_Fog.gameObject.SetActive(true);
		}
		// The UI is created from a Resources prefab, and its goal and main resource panels are
		// filled from this object's goals and the serialized resource list.
		_LevelUI = Instantiate (Resources.Load<LevelUI>("LevelUI"));
		_LevelUI.gameObject.SetActive(true);
		_LevelUI.GoalPanel.ShowGoals(_Goals);
		_LevelUI.MainResourcePanel.ShowIndicators (LevelResources);

	    if (SceneSingleton<GameEventDispatcher>.Instance != null)
	    {
	        // Objects join and leave _LevelObjects only through these events, so only objects that
	        // raise LevelObjectEnable after this point are tracked.
	        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelTaskStarted, LevelTaskStarted);
	        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectEnable, LevelObjectAwake);
	        SceneSingleton<GameEventDispatcher>.Instance.AddEventListener(GameEventType.LevelObjectDisable, LevelObjectDestroy);
	    }

		if(SceneSingleton<AudioManager>.Instance != null)
		{
			if (ambientAudioData != null)
			{
				SceneSingleton<AudioManager>.Instance.PlaySound(ambientAudioData);
			}
			if (ambientAudioData2 != null)
			{
				SceneSingleton<AudioManager>.Instance.PlaySound(ambientAudioData2);
			}
			if (ambientAudioData3 != null)
			{
				SceneSingleton<AudioManager>.Instance.PlaySound(ambientAudioData3);
			}
		}
		
		_TaskManager = new TaskManager ();
		_LevelUI.OnApplicationFocus (true);
	}

	private void LevelObjectAwake(GameEvent gameEvent)
	{
		var levelObject = gameEvent.Target as LevelObject;
		// Duplicate enable events are ignored, so each object appears in the list once.
		if (!_LevelObjects.Contains(levelObject))
		{
			_LevelObjects.Add(levelObject);
		}
	}

	private void LevelObjectDestroy(GameEvent gameEvent)
	{
		var levelObject = gameEvent.Target as LevelObject;
		if (_LevelObjects.Contains(levelObject))
		{
			_LevelObjects.Remove(levelObject);
		}
	}

	private void LevelTaskStarted (GameEvent gameEvent)
	{
		// Runs only once because the handler removes itself, so later task starts do not send
		// LevelStarted again.
		_Started = true;

	    if (SceneSingleton<GameEventDispatcher>.Instance != null)
	    {
	        SceneSingleton<GameEventDispatcher>.Instance.RemoveEventListener(GameEventType.LevelTaskStarted, LevelTaskStarted);
	        SceneSingleton<GameEventDispatcher>.Instance.DispatchEvent(new GameEvent(GameEventType.LevelStarted, true));
	    }

	    _LevelUI.StartText.gameObject.SetActive (false);
	}
	/// <summary>
	/// One gathered drop record with an ID, a name and a count, passed to the profile on commit.
	/// </summary>
	private class GatheredLevelDrop
	{
		public int ID;
		public string Name;
		public int Count;

		public GatheredLevelDrop(int LevelObjectDropsId, string dropName, int dropCount)
		{
			ID = LevelObjectDropsId;
			Name = dropName;
			Count = dropCount;
		}
	}
}
