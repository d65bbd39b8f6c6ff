/*
 * Runs a narrative scene by tracking each poem's reading state, choosing which hotspots are on as
 * the player moves between them, playing voice-over for poems and bottle letters, and starting
 * cutscenes on scene entry and boat moves. Awake builds the poem and hotspot lookup tables and
 * subscribes to dialogue-complete, pause and resume events. ReadPoem marks a poem Began and plays
 * its voice-over. The DialogueTextCompleteEvent handler then marks it Complete, sets progress
 * flags and re-applies the entered hotspot's enable list. EnterHotspot applies that list and then
 * overrides it using fightComplete, diaryComplete, swimDown and jesusPart1Complete, and bottle
 * letters run in the DoPlayBottle coroutine, which shares the playing flag with the couch waiter.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using AC; 
using Holoville.HOTween;


public class AdriftSceneManager : Singleton<AdriftSceneManager> {

    /// <summary>
    /// CheckLoader picks one of these three by AdriftSceneLoader.lastScene; the first also covers
    /// any unlisted value.
    /// </summary>
    public Cutscene cutsceneFromSorryGuysItsNotGood;
    public Cutscene cutsceneFromJalmeraTheBabyKnight;
    public Cutscene cutsceneFromDehydration;

    /// <summary>
    /// Voice-over tracks that ReadPoem starts by clip index and the K key in Update fades out over
    /// one second.
    /// </summary>
    public ManagedSound amyVO;
    public ManagedSound ryanVO;
    public ManagedSound argumentVO;
    public ManagedSound jesusPart1VO;
    public ManagedSound jesusPart2VO;
    public ManagedSound argumentResolutionVO;

    public Hotspot defaultEnabledHotspot;
    /// <summary>
    /// Every hotspot whose on/off state this manager drives; ToggleHotspots and DisableHotSpots
    /// walk it and skip null entries.
    /// </summary>
    public List<Hotspot> hotspots;
    /// <summary>
    /// Loaded into _spotsDict in Awake, keyed by each entry's hotspot field; two entries sharing a
    /// hotspot make Dictionary.Add throw.
    /// </summary>
    public AdriftHotspot[] hotspotConfig;

    /// <summary>
    /// BoatEnterHotspot chooses among these by the entered hotspot's GameObject name; each is
    /// null-checked, so an unassigned one is simply skipped.
    /// </summary>
    public Cutscene cutsceneBoatToBoysRoom;
    public Cutscene cutsceneBoatToBoysRoomViaGloves;
    public Cutscene cutsceneBoatToGloves;
    public Cutscene cutsceneBoatToLittlesRoom;
    public Cutscene cutsceneBoatToRoundChair;
    public Cutscene cutsceneBoatToTsunami;
    public Cutscene cutsceneBoatToLamp;
    public Cutscene cutsceneBoatToDock;

    /// <summary>
    /// Started by EnterHotspot for the arcade and tsunami buoys and by WaitForMessageForCouch for
    /// the dock; Unity's bool conversion skips an unassigned one.
    /// </summary>
    public Cutscene cutscenePrepArcadeLifePreserver;
    public Cutscene cutscenePrepTsunamiLifePreserver;
    public Cutscene cutscenePrepDockLifePreserver;

    public Cutscene cutsceneJesusPart1Complete;
    public Cutscene cutsceneJesusPart2Complete;
    public Cutscene cutsceneJesusStoryEnd;

    public Hotspot hotspotUnderwater;
    public Hotspot hotspotUnderwaterFight;
    public Hotspot hotspotUnderwaterAlone;
    public Hotspot hotspotBoysRoomBouy;
    public Hotspot hotspotFinalMessage;
    public Hotspot hotspotTsunamiBouy;


    public Hotspot hotspotCouch;
    public Hotspot hotspotGloves;
    public Hotspot hotspotLamp;
    public Hotspot hotspotRoundChair;
    public Hotspot hotspotPlayUke;
    public Hotspot hotspotJesusUke01;
    public Hotspot hotspotBench;

    public Hotspot hotspotIVPole;


    /// <summary>
    /// Turned off when the boys room buoy is entered after diaryComplete; entries are not
    /// null-checked.
    /// </summary>
    public Hotspot[] boysRoomHotspots;

    public Transform offsetRyanArcade;

    public AdriftRyanController ryanController;

    /// <summary>
    /// State of every AdriftPoems value, starting at None; ReadPoem moves it to Began and
    /// FinishPoem to Complete.
    /// </summary>
    private Dictionary<AdriftPoems, AdriftPoemState> _poems;
    private Dictionary<Hotspot, AdriftHotspot> _spotsDict;

    public Hotspot bottleExitHotspot;
    public BottleGroup[] bottleGroups;

    /// <summary>
    /// Last poem started by ReadPoem, holding the enum's zero value until then; the K key and
    /// OnDialogueTextCompleteEvent both act on it.
    /// </summary>
    private AdriftPoems _currentPoem;
    /// <summary>
    /// Last hotspot passed to EnterHotspot, re-applied by LookAtHotspot,
    /// OnDialogueTextCompleteEvent and DoPlayBottle.
    /// </summary>
    private Hotspot _currentHotspot;
    /// <summary>
    /// Last boat hotspot BoatEnterHotspot accepted; it decides which boat moves and cutscenes are
    /// allowed next.
    /// </summary>
    private Hotspot _currentBoatHotspot;
    private Cutscene _activeCutscene;

    public float _underWaterCount;
    /// <summary>
    /// True from ReadPoem until the dialogue-complete event; while set, ReadPoem refuses and
    /// CanSwitchCutscenes returns false.
    /// </summary>
    public bool _readingPoem;
    public bool fightComplete;
    public bool diaryComplete;
    public bool swimDown;
    public bool jesusPart1Complete;
    public bool jesusPart2Complete;
    /// <summary>
    /// Makes PlayJesusPart1 start its completion cutscene only once after part 1 is complete.
    /// </summary>
    public bool cutsceneJesusPart1Run;

    public BezierPath bezierPathFly;
    /// <summary>
    /// Set by the pause and resume events; DoPlayBottle keeps waiting while it is true, so paused
    /// audio does not end a letter.
    /// </summary>
    private bool _isPaused;

    private FollowTrack followTrack;

    /// <summary>
    /// Set by ArrivedAtDock and never cleared here; WaitForMessageForCouch waits on it.
    /// </summary>
    private bool arrivedAtDock;

    private float fromBloomIntensity;

    public ControlSunShafts sunShafts;

    /// <summary>
    /// Handed from PlayBottle to DoPlayBottle through fields because the coroutine is started by
    /// name with no arguments. playing is true while a letter is open, and WaitForMessageForCouch
    /// also waits on it.
    /// </summary>
    BottleGroup      currentGroup;
    Bottle           currentBottle;
    Hotspot          currentBottleHotspot;
    bool             playing;

	/// <summary>
	/// Plays the entry cutscene for the previous scene. Nothing plays when no AdriftSceneLoader
	/// instance exists.
	/// </summary>
	public void CheckLoader()
	{
        AdriftSceneLoader adriftSceneLoader = Singleton<AdriftSceneLoader>.Instance;
        if (adriftSceneLoader != null)
        {
            switch (adriftSceneLoader.lastScene)
            {
                case AdriftSceneLoader.LastScene.SorryGuysItsNotGood:
                    Debug.Log("Loading from SorryGuysItsNotGood");
                    cutsceneFromSorryGuysItsNotGood.Interact();
                    break;

                case AdriftSceneLoader.LastScene.JalmeraTheBabyKnight:
                    Debug.Log("Loading from JalmeraTheBabyKnight");
                    cutsceneFromJalmeraTheBabyKnight.Interact();
                    break;

                case AdriftSceneLoader.LastScene.Dehydration:
                    Debug.Log("Loading from Dehydration");
                    cutsceneFromDehydration.Interact();
                    break;

                default:
                    Debug.Log("Loading from SorryGuysItsNotGood");
                    cutsceneFromSorryGuysItsNotGood.Interact();
                    break;
            }
        }
	}

	/// <summary>
	/// Both tables are built before any event can arrive, since OnDialogueTextCompleteEvent indexes
	/// _poems and _spotsDict. Every managed hotspot starts off until EnterHotspot turns some on.
	/// </summary>
	void Awake() {
        SetupPoemDictionary();
        SetupSpotsDictionary();
        DisableHotSpots();
        _currentHotspot = null;
        
        
        // Each of these three listeners is removed in OnDestroy with the same event type and
        // handler.
        Events.instance.AddListener<DialogueTextCompleteEvent>(OnDialogueTextCompleteEvent);
        Events.instance.AddListener<SYSAZA.Menu.GamePauseEvent>(OnGamePause);
        Events.instance.AddListener<SYSAZA.Menu.GameResumeEvent>(OnGameResume);

    }

    void Start() {
        RenderSettings.fog = true;
    }

    void OnGamePause(SYSAZA.Menu.GamePauseEvent e) {
        _isPaused= true;
    }

    void OnGameResume(SYSAZA.Menu.GameResumeEvent e) {
        _isPaused = false;
    }

    public void SetTimeOfDay(float t) {
        KickStarter.mainCamera.GetComponent<AboveBelowWaterFog>().SetTimeOfDay(t);
    }

    public void SetTimeOfDayImmediately(float t) {
        KickStarter.mainCamera.GetComponent<AboveBelowWaterFog>().SetTimeOfDayImmediately(t);
    }

    public void JesusStoryEnd()
    {
        cutsceneJesusStoryEnd.Interact();
    }

    /// <summary>
    /// Reuses the player's FollowTrack or adds one. It then sends the player along bezierPathFly
    /// over 20 seconds with a 0.2 bob at a frequency of 1, eased in and out, passing hotspotBench's
    /// transform as the second argument.
    /// </summary>
    public void Fly()
    {
        followTrack = KickStarter.player.GetComponent<FollowTrack>();
        if (followTrack == null)
        {
            followTrack = KickStarter.player.gameObject.AddComponent<FollowTrack>();
        }

        followTrack.secondsToTravelTrack = 20f;
        followTrack.bobHeight = 0.2f;
        followTrack.frequency = 1f;
        followTrack.easeType = EaseType.EaseInOutSine;
        followTrack.Follow(bezierPathFly, hotspotBench.transform);
    }

    /// <summary>
    /// Destroys the component, so the next Fly adds a fresh FollowTrack with its settings applied
    /// again.
    /// </summary>
    public void StopFlying()
    {
        if (followTrack != null)
        {
            followTrack.StopFollow();
            Destroy(followTrack);
            followTrack = null;
        }
    }

    /// <summary>
    /// The indexer throws KeyNotFoundException on a missing key, but Awake adds every enum value.
    /// </summary>
    public AdriftPoemState GetPoemState(AdriftPoems poem) {
        return _poems[poem];
    }


    void SetupSpotsDictionary() {
        _spotsDict = new Dictionary<Hotspot, AdriftHotspot>();
        for (int i = 0; i < hotspotConfig.Length; i++) {
            _spotsDict.Add( hotspotConfig[i].hotspot, hotspotConfig[i] );
        }
    }

    void SetupPoemDictionary() {
        _poems = new Dictionary<AdriftPoems, AdriftPoemState>();
        System.Array aValues = System.Enum.GetValues(typeof(AdriftPoems));
        foreach (AdriftPoems item in aValues) {
            _poems.Add(item, AdriftPoemState.None);
        }
    }

    void DisableHotSpots(){
        Debug.Log("DisableHotspots");
        for ( int i = 0; i < hotspots.Count; i++ ) {
            if ( hotspots[i] != null ) {
                hotspots[i].TurnOff();
            }
        }
    }

    /// <summary>
    /// K fades the current poem's voice-over over one second and raises DialogueTextCompleteEvent,
    /// so the poem finishes as if its text had completed. Any poem other than the three named ones
    /// fades both Jesus tracks.
    /// </summary>
    void Update() {
        if ( Input.GetKeyDown( KeyCode.K) ) {
            if ( _currentPoem == AdriftPoems.AssholeIntroduction ) {
                ryanVO.FadeAndStop( 1f );
            }else if (_currentPoem == AdriftPoems.RyanAmyFight) {
                argumentVO.FadeAndStop(1f);
            }
            else if (_currentPoem == AdriftPoems.RyanAmyFightResolution) {
                argumentResolutionVO.FadeAndStop(1f);
            }
            else{
                jesusPart1VO.FadeAndStop(1f);
                jesusPart2VO.FadeAndStop(1f);
            }

            Events.instance.Raise(new DialogueTextCompleteEvent());
        }
    }

    /// <summary>
    /// Only a poem in state None starts. A Complete poem is refused with a log, and a poem still in
    /// Began falls through with no effect, so it is neither restarted nor reported.
    /// </summary>
    public void ReadPoem(AdriftPoems poem) {
        Debug.Log("ReadPoem: "+ poem);
        if (_readingPoem) {
            Debug.Log( "ReadPoem Failed: already reading" );
            return;
        }

        AdriftPoemState state;
        if (_poems.TryGetValue( poem, out state )) {
            if (state == AdriftPoemState.Complete) {
                Debug.Log("ReadPoem Failed: poem complete");
                return; //do nothing, this has already completed
            }

            if (state == AdriftPoemState.None) {
                Debug.Log("start reading poem");
                _poems[poem] = AdriftPoemState.Began;
                _currentPoem = poem;
                _readingPoem = true;
                if ( _currentPoem == AdriftPoems.AssholeIntroduction )
                {
                    ryanVO.PlayAtIndex( 0 );
                }
                else if ( _currentPoem == AdriftPoems.RyanAmyFight) {
                    argumentVO.PlayAtIndex(0);
                }
                else if (_currentPoem >= AdriftPoems.JesusPart1_001 && _currentPoem <= AdriftPoems.JesusPart1_007){
                    Debug.Log("Play JEsus Part 1: " + (int)_currentPoem + " : " + (int)AdriftPoems.JesusPart1_001);
                    jesusPart1VO.PlayAtIndex((int)_currentPoem - (int)AdriftPoems.JesusPart1_001);
                }
                else if (_currentPoem >= AdriftPoems.JesusPart2_001 && _currentPoem <= AdriftPoems.JesusPart2_005) {
                    jesusPart2VO.PlayAtIndex((int)_currentPoem - (int)AdriftPoems.JesusPart2_001);
                }
                else if (_currentPoem == AdriftPoems.RyanAmyFightResolution)
                {
                    Debug.Log("Play Argument Resolution");
                    argumentResolutionVO.PlayAtIndex(0);
                }
            }

        } else {
            Debug.LogError("Cannot find specified Poem: " + poem);
        }
    }

    /// <summary>
    /// Acts only when the current poem is at or before JesusPart1_001 in enum order, or is a later
    /// poem already Complete. It then reads the first of the seven part 1 segments not yet Complete
    /// and returns it; the poem is returned even if ReadPoem refuses because another poem is still
    /// being read. Example: 001 and 002 are Complete and the current poem is 002, so JesusPart1_003
    /// is read. When all seven are Complete it returns None.
    /// </summary>
    public AdriftPoems PlayJesusPart1(){
        Debug.Log("PlayJesusPart1: current: " + _currentPoem + " Complete: " + _poems[_currentPoem]);
        if (_currentPoem <= AdriftPoems.JesusPart1_001 || (_currentPoem > AdriftPoems.JesusPart1_001 && _poems[_currentPoem] == AdriftPoemState.Complete))
        {
            if (!jesusPart1Complete)
            {
                for (int i = 0; i < 7; i++)
                {
                    if (_poems[AdriftPoems.JesusPart1_001 + i] != AdriftPoemState.Complete)
                    {
                        AdriftPoems newPoem = AdriftPoems.JesusPart1_001 + i;
                        ReadPoem(newPoem);
                        return newPoem;
                    }
                }
            }

            // While part 1 is incomplete this runs on every call. After that it runs only until
            // the cutscene has been started, and an unassigned cutscene leaves
            // cutsceneJesusPart1Run false.
            if (!jesusPart1Complete || (jesusPart1Complete && !cutsceneJesusPart1Run))
            {
                if (cutsceneJesusPart1Complete)
                {
                    cutsceneJesusPart1Complete.Interact();
                    cutsceneJesusPart1Run = true;
                }
                JesusPart1Complete();
            }
        }

        return AdriftPoems.None;
    }

    /// <summary>
    /// Same scan over the five part 2 segments. The first condition stops re-entry from an early
    /// poem once part 2 is complete, and the completion cutscene plays only while
    /// jesusPart2Complete is still false.
    /// </summary>
    public AdriftPoems PlayJesusPart2(){
        if ((!jesusPart2Complete && _currentPoem <= AdriftPoems.JesusPart2_001) || (_currentPoem > AdriftPoems.JesusPart2_001 && _poems[_currentPoem] == AdriftPoemState.Complete)) {
            for (int i = 0; i < 5; i++) {
                if (_poems[AdriftPoems.JesusPart2_001 + i] != AdriftPoemState.Complete) {
                    AdriftPoems newPoem = AdriftPoems.JesusPart2_001 + i;
                    ReadPoem(newPoem);
                    return newPoem;
                }
            }
            if ( !jesusPart2Complete )
            {
                if (cutsceneJesusPart2Complete)
                {
                    cutsceneJesusPart2Complete.Interact();
                }
                JesusPart2Complete();
            }
        }
        return AdriftPoems.None;
    }

    public void FightComplete(){
        fightComplete = true;
    }

    public void DiaryComplete(){
        diaryComplete = true;
    }

    public void SwimDownComplete(){
        swimDown = true;
    }

    public void JesusPart1Complete()
    {
        jesusPart1Complete = true;
    }

    public void JesusPart2Complete()
    {
        jesusPart2Complete = true;
    }

    /// <summary>
    /// lookAtHotspot is only tested for being on; the hotspot re-applied is the last one entered,
    /// and nothing happens before any hotspot has been entered.
    /// </summary>
    public void LookAtHotspot(Hotspot lookAtHotspot)
    {
        if (lookAtHotspot.IsOn() && _currentHotspot != null)
        {
            EnterHotspot(_currentHotspot);
        }
    }

    /// <summary>
    /// Records the hotspot even when it is not configured, in which case every managed hotspot is
    /// turned off. For a configured spot, ToggleHotspots turns on exactly its listed hotspots and
    /// turns off the rest. The progress checks that follow run afterwards, so their overrides win.
    /// </summary>
    public void EnterHotspot(Hotspot currentHotSpot) {
        _currentHotspot = currentHotSpot;
        if ( _spotsDict.ContainsKey( currentHotSpot ) ) {

            AdriftHotspot hotspot = _spotsDict[currentHotSpot];
            Hotspot[] activeSpots = hotspot.activeHotspotsOnEnter;
            ToggleHotspots(activeSpots);

            // hotspotPlayUke stays off until jesusPart1Complete, even when the entered spot lists
            // it.
            if (ArrayContainsHotspot(activeSpots, hotspotPlayUke) && !jesusPart1Complete)
            {
                hotspotPlayUke.TurnOff();
            }

            // Before diaryComplete, the boys room buoy hides the tsunami buoy, opens the
            // underwater hotspot and preps the life preserver. After it, the boys room hotspots
            // are shut.
            if ( _currentHotspot == hotspotBoysRoomBouy ) {
                if ( !diaryComplete ) {
                    hotspotTsunamiBouy.TurnOff();
                    hotspotUnderwater.TurnOn();
                    if (cutscenePrepArcadeLifePreserver) {
                        cutscenePrepArcadeLifePreserver.Interact();
                    }
                }
                else {
                    for (int i = 0; i < boysRoomHotspots.Length; i++) {
                        boysRoomHotspots[i].TurnOff();
                    }
                }
            } else if ( _currentHotspot == hotspotTsunamiBouy ) {
                if ( !fightComplete ) {
                    hotspotLamp.TurnOff();
                    hotspotRoundChair.TurnOff();
                    hotspotUnderwaterFight.TurnOn();
                    if (cutscenePrepTsunamiLifePreserver) {
                        cutscenePrepTsunamiLifePreserver.Interact();
                    }
                }
            } else if (_currentHotspot == hotspotCouch) {
                if (!swimDown) {
                    // Stopping by name first ensures only one couch waiter runs;
                    // StopCoroutine(string) affects coroutines started by name, as this one is.
                    StopCoroutine("WaitForMessageForCouch");
                    StartCoroutine("WaitForMessageForCouch");
                }
            } else if ( _currentHotspot == hotspotGloves ) {
                if ( !diaryComplete ) {
                    hotspotRoundChair.TurnOff();
                }
            }else if ( _currentHotspot == hotspotJesusUke01 ) {
                if ( !jesusPart1Complete ) {
                    hotspotJesusUke01.TurnOff();
                }
            }
            Debug.Log("Current Hotspot: " + _currentHotspot);
        } else {
            DisableHotSpots();
            Debug.LogWarning("Current Hotspot does not enable any hotspots");
        }
    }

	/// <summary>
	/// Shows the final message hotspot, then waits until ArrivedAtDock has been called and no
	/// bottle letter is open. Only then does it open hotspotUnderwaterAlone and run the dock prep
	/// cutscene. LeavePerch or re-entering the couch cancels it.
	/// </summary>
	IEnumerator WaitForMessageForCouch()
	{
        hotspotFinalMessage.TurnOn();
        while (!arrivedAtDock)
        {
            yield return null;
        }
        while (playing)
        {
            yield return null;
        }
        hotspotUnderwaterAlone.TurnOn();
        if (cutscenePrepDockLifePreserver)
        {
            cutscenePrepDockLifePreserver.Interact();
        }
	}

    public void ArrivedAtDock()
    {
        arrivedAtDock = true;
    }

    /// <summary>
    /// Re-entering the current boat hotspot is ignored. Once the previous spot is Tsunami, Lamp or
    /// Dock, only forward moves are accepted: Tsunami to Lamp and Lamp to Dock. Dock is final, and
    /// any other target plays nothing and leaves _currentBoatHotspot unchanged. From any other
    /// previous spot, every move is recorded and plays the cutscene named by the target; a name not
    /// listed is recorded with no cutscene.
    /// </summary>
    public void BoatEnterHotspot( Hotspot currentHotSpot ) {
        if ( currentHotSpot != _currentBoatHotspot ) {
            Debug.Log( "Current Boat Hotspot: " + _currentBoatHotspot );
                if (_currentBoatHotspot != null && (_currentBoatHotspot.gameObject.name == "HotspotBoatToTsunami" || _currentBoatHotspot.gameObject.name == "HotspotBoatToLamp" || _currentBoatHotspot.gameObject.name == "HotspotBoatToDock"))
                {
                    if (_currentBoatHotspot.gameObject.name == "HotspotBoatToLamp" || _currentBoatHotspot.gameObject.name == "HotspotBoatToDock")
                    {
                        if (_currentBoatHotspot.gameObject.name == "HotspotBoatToDock")
                        {
                            Debug.Log("Boat at destination");
                        }
                        else if (currentHotSpot.gameObject.name == "HotspotBoatToDock")
                        {
                            if (cutsceneBoatToDock != null)
                            {
                                cutsceneBoatToDock.Interact();
                            }
                            _currentBoatHotspot = currentHotSpot;
                        }
                    }
                    else if (currentHotSpot.gameObject.name == "HotspotBoatToLamp")
                    {
                        if (cutsceneBoatToLamp != null)
                        {
                            cutsceneBoatToLamp.Interact();
                        }
                        _currentBoatHotspot = currentHotSpot;
                    }
                }
                else
                {
                    if (currentHotSpot.gameObject.name == "HotspotBoatToBoysRoom")
                    {
                        // Arriving at the boys room from the gloves uses the ViaGloves variant, so
                        // Gloves to BoysRoom plays cutsceneBoatToBoysRoomViaGloves.
                        if (_currentBoatHotspot != null && _currentBoatHotspot.gameObject.name == "HotspotBoatToGloves")
                        {
                            if (cutsceneBoatToBoysRoomViaGloves != null)
                            {
                                cutsceneBoatToBoysRoomViaGloves.Interact();
                            }
                        }
                        else
                        {
                            if (cutsceneBoatToBoysRoom != null)
                            {
                                cutsceneBoatToBoysRoom.Interact();
                            }
                        }
                    }
                    else if (currentHotSpot.gameObject.name == "HotspotBoatToGloves")
                    {
                        if (cutsceneBoatToGloves != null)
                        {
                            cutsceneBoatToGloves.Interact();
                        }
                    }
                    else if (currentHotSpot.gameObject.name == "HotspotBoatToLittlesRoom")
                    {
                        if (cutsceneBoatToLittlesRoom != null)
                        {
                            cutsceneBoatToLittlesRoom.Interact();
                        }
                    }
                    else if (currentHotSpot.gameObject.name == "HotspotBoatToRoundChair")
                    {
                        if (cutsceneBoatToRoundChair != null)
                        {
                            cutsceneBoatToRoundChair.Interact();
                        }
                    }
                    else if (currentHotSpot.gameObject.name == "HotspotBoatToTsunami")
                    {
                        if (cutsceneBoatToTsunami != null)
                        {
                            cutsceneBoatToTsunami.Interact();
                        }
                    }
                    _currentBoatHotspot = currentHotSpot;
                }
        }
    }


    /// <summary>
    /// The player's BottleInspector follows the target transform until LeavePerch unfollows it.
    /// </summary>
    public void PerchOnHotspot(Hotspot target) {
        KickStarter.player.GetComponent<BottleInspector>().target = target.transform;
        KickStarter.player.GetComponent<BottleInspector>().FollowMovingTarget();
    }

    public void LeavePerch() {
        // Also cancels a pending couch waiter, so leaving the perch stops the dock sequence from
        // starting.
        StopCoroutine("WaitForMessageForCouch");
        KickStarter.player.GetComponent<BottleInspector>().UnfollowMovingTarget();
    }

    /// <summary>
    /// Returns the first group for that person, or null; a null group makes DoPlayBottle do
    /// nothing.
    /// </summary>
    public BottleGroup GetBottleGroup(BottleGroup.BottlePerson person) {
        foreach (BottleGroup group in bottleGroups) {
            if (group.person == person) {
                return group;
            }
        }

        return null;
    }

    /// <summary>
    /// Restarts DoPlayBottle and turns the bottle's hotspot off at once. The coroutine later
    /// re-enters a hotspot, which turns it back on if that hotspot lists it.
    /// </summary>
    public void PlayBottle(BottleGroup.BottlePerson person, Bottle bottle, Hotspot inHotspot) {
        StopCoroutine("DoPlayBottle");
        currentGroup        = GetBottleGroup(person);
        currentBottle       = bottle;
        currentBottleHotspot = inHotspot;
        currentBottleHotspot.TurnOff();
        StartCoroutine( "DoPlayBottle" );
    }

    IEnumerator DoPlayBottle() {
        
        if (currentGroup != null ) {
            // The first time a bottle opens, it takes its group's next message index and spawns
            // that paper, and the group counter advances, so a group's bottles get messages in
            // order. Example: group at 1 with 3 prefabs, so the bottle gets message 1 from
            // prefabs[1] and the group moves to 2. When the prefabs run out, the coroutine stops
            // and the bottle hotspot stays off.
            if ( !currentBottle.hasStarted) {
                if (currentGroup.currentMessage < currentGroup.prefabs.Length) {
                    currentBottle.currentMessage = currentGroup.currentMessage;
                    currentBottle.sunShafts = this.sunShafts;
                    currentBottle.paper = Instantiate( currentGroup.prefabs[currentGroup.currentMessage] );
                    currentGroup.currentMessage++;
                    currentBottle.isFinished = false;
                } else {
                    Debug.Log( "No More Messages for: " + currentGroup.person.ToString() );
                    yield break;
                }
            }
            KickStarter.player.GetComponent<BottleInspector>().LookAtBottle( currentBottle );

            currentBottle.ShowPaper();

            // The paper is shown for 4 seconds before the bloom fades to 0 over one second.
            yield return new WaitForSeconds(4);

            HOTween.To(sunShafts.fastBloom, 1f, new TweenParms().Prop("intensity", 0).Ease(EaseType.EaseInOutSine));
            fromBloomIntensity = sunShafts.fastBloom.intensity;
            playing = true;

            float idleTimer = 0;
            // A message with no matching clip name counts as finished and takes the silent branch
            // below.
            if (currentGroup.sound.audioClipNames.Count == 0 || currentBottle.currentMessage >= currentGroup.sound.audioClipNames.Count)
            {
                currentBottle.isFinished = true;
            }
            if (!currentBottle.isFinished)
            {
                if (currentBottle.currentMessage < currentGroup.sound.audioClipNames.Count)
                {
                    Debug.Log( "Play Letter: " + currentGroup.person.ToString() + " index: " + currentBottle.currentMessage );
                    currentGroup.sound.PlayAtIndex( currentBottle.currentMessage ); 
                }
                currentBottle.hasStarted = true;

                yield return null;
                // Waits while the clip is playing or loading, or the game is paused, as long as
                // playing holds. After 3 seconds the exit hotspot is pinned to the paper and
                // turned on.
                while ((_isPaused || currentGroup.sound.source.isPlaying || currentGroup.sound.GetLoadingAndPlayingSound())  && playing) {
                    if (idleTimer > 3 && !currentBottleHotspot.IsOn()) {
                        bottleExitHotspot.GetComponent<PositionAtTarget>().target = currentBottle.paper.transform;
                        bottleExitHotspot.TurnOn();
                        Debug.Log("Enable Exit");
                    }
                    idleTimer +=Time.deltaTime;
                    // InteractionA after 3 seconds fades the audio out over 0.5 seconds and leaves
                    // the letter unfinished. Because hasStarted stays true, reopening it skips the
                    // prefab step and plays the same message index again.
                    if ( OuyaIntegration.GetButtonDown("InteractionA") && playing && idleTimer > 3) {
                        Debug.Log( "Pause Letter: " + currentGroup.person.ToString() + " index: " + currentBottle.currentMessage );
                        currentGroup.sound.FadeAndPause( 0.5f );
                        playing = false;
                    }
                    yield return null;
                }
                // Only audio that ends on its own marks the letter finished.
                if (playing) {
                    currentBottle.isFinished = true;
                }
                playing = false;
            }else{
                // No-audio letters show the exit at once and stay open until InteractionA is
                // pressed.
                if (!currentBottleHotspot.IsOn())
                {
                    Debug.Log("Enable Exit No Audio");
                    bottleExitHotspot.GetComponent<PositionAtTarget>().target = currentBottle.paper.transform;
                    bottleExitHotspot.TurnOn();
                }
                while(playing){
                    if ( OuyaIntegration.GetButtonDown("InteractionA")) {
                        playing = false;
                    }
                    yield return null;
                }
            }
           
            bottleExitHotspot.TurnOff();
            KickStarter.player.GetComponent<BottleInspector>().StopLookingAtBottle();
            currentBottle.HidePaper(currentBottle.isFinished);
            playing = false;

            // After 3 seconds, hotspot state is restored by re-entering a hotspot:
            // HotspotBottle_00OnScreen leads to the IV pole, and every other bottle returns to the
            // last entered hotspot.
            yield return new WaitForSeconds(3);
            if (currentBottleHotspot.gameObject.name == "HotspotBottle_00OnScreen")
            {
                EnterHotspot(hotspotIVPole);
            }
            else
            {
                EnterHotspot(this._currentHotspot);
            }
            
            // A finished bottle loses its collider, so it cannot be picked again.
            if( currentBottle.isFinished ){
                currentBottleHotspot.GetComponent<Collider>().enabled = false;
            }
        }
    }

    /// <summary>
    /// A null or empty list turns every managed hotspot off, since ArrayContainsHotspot returns
    /// false. Listed hotspots that are not in hotspots are left untouched.
    /// </summary>
    private void ToggleHotspots(Hotspot[] spotsToTurnOn ) {
        Hotspot currHotspot;

        for ( int i = 0; i < hotspots.Count; i++ ) {
            currHotspot = hotspots[i];
            if ( currHotspot != null ) {
                if ( ArrayContainsHotspot( spotsToTurnOn, currHotspot ) ) {
                    currHotspot.TurnOn();
                } else {
                    currHotspot.TurnOff();
                }
            }
        }
    }

    private void ActivateCutscene(Cutscene cutscene) { 
        if (CanSwitchCutscenes()) {
            Debug.Log("activated cutscene: " + _activeCutscene );
            _activeCutscene = cutscene;
            _activeCutscene.Interact();
        }
    }

    /// <summary>
    /// spot must be in hotspotConfig; the dictionary indexer throws KeyNotFoundException otherwise.
    /// </summary>
    private void ActivateCutscene(Hotspot spot) {
        if ( CanSwitchCutscenes() ) {
            AdriftHotspot hotspot = _spotsDict[spot];
            if (hotspot.cutscene != null) {
                ActivateCutscene(hotspot.cutscene);
            }
        }
    }

    /// <summary>
    /// As a side effect, it clears _activeCutscene once that cutscene is no longer current.
    /// </summary>
    private bool CanSwitchCutscenes() {
        if (_readingPoem) {
            return false; //we aren't allowed to switch cutscenes while reading a poem
        }

        if (_activeCutscene != null) {
            if ( _activeCutscene.IsCurrentCutscene() ) {
                return false; //cannot switch cutscenes when there is an active one
            } else {
                _activeCutscene = null; //if the cutscene is done
            }
        }
        return true;
    }

    private bool ArrayContainsHotspot(Hotspot[] spots, Hotspot spot) {
        if (spots != null) {
            for (int i = 0; i < spots.Length; i++) {
                if (spot == spots[i]) {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only these two poems set progress flags; the Jesus flags are set by PlayJesusPart1 and
    /// PlayJesusPart2. Every poem passed in is marked Complete.
    /// </summary>
    private void FinishPoem() {
        if ( _currentPoem == AdriftPoems.RyanAmyFight) {
            FightComplete();
        } else if ( _currentPoem == AdriftPoems.AssholeIntroduction) {
            DiaryComplete();
        }

        _poems[_currentPoem] = AdriftPoemState.Complete;
    }

    /// <summary>
    /// The Complete check makes repeat events, such as pressing K again, neither finish the poem
    /// twice nor raise AdriftPoemFinishedEvent again.
    /// </summary>
    public void OnDialogueTextCompleteEvent(DialogueTextCompleteEvent e) {
        if (_poems[_currentPoem] == AdriftPoemState.Complete) {
            return; //dialogue has been faded out, do not process poem fin 
        }
        Debug.Log("OnDialogueTextCompleteEvent: " + _currentPoem);
        _readingPoem = false;
        FinishPoem();
        // Only the plain enable list is re-applied here. The progress overrides in EnterHotspot
        // are not repeated, so a listed hotspotPlayUke comes back on.
        if ( _currentHotspot != null && _spotsDict.ContainsKey( _currentHotspot ) ) {
            Hotspot[] activeSpots = _spotsDict[_currentHotspot].activeHotspotsOnEnter;
            ToggleHotspots( activeSpots );
        }
        Events.instance.Raise(new AdriftPoemFinishedEvent( _currentPoem ));
    }

	
	/// <summary>
	/// Deactivates the GameObject and drops the first match from the list, so later toggles ignore
	/// it; a missing name does nothing.
	/// </summary>
	void RemoveHotspotByName(string hotspotName) {
        for (int i = 0; i < hotspots.Count; i++) {
			if (hotspots[i] != null && hotspots[i].gameObject.name == hotspotName) {
				hotspots[i].gameObject.SetActive(false);
				hotspots.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Returns the first match, or logs an error with this component as context and returns null.
	/// </summary>
	Hotspot FindHotspotByName(string hotspotName) {
		foreach (Hotspot hotspot in hotspots) {
			if (hotspot != null && hotspot.gameObject.name == hotspotName) {
				return hotspot;
			}
		}

		Debug.LogError("Cannot find hotspot name: " + hotspotName, this);

		return null;
	}

    void OnDestroy() {
        if ( _poems != null ) {
            _poems.Clear();
        }

        if ( _spotsDict != null ) {
            _spotsDict.Clear();
        }
        Events.instance.RemoveListener<DialogueTextCompleteEvent>(OnDialogueTextCompleteEvent);
        Events.instance.RemoveListener<SYSAZA.Menu.GamePauseEvent>(OnGamePause);
        Events.instance.RemoveListener<SYSAZA.Menu.GameResumeEvent>(OnGameResume);
    }
}
