/*
 * Drives a scene's poem-and-hotspot progression. Awake builds a state table with every Poems value
 * at None and a Hotspot-to-config map, turns every listed hotspot off and leaves only the colors
 * viz on. Cutscenes call ReadPoem, which marks a poem Began, sets _readingPoem and plays its voice
 * clip. The DialogueTextCompleteEvent handler then marks the poem Complete, re-applies the current
 * hotspot's on-enter set and raises PoemFinishedEvent. EnterHotspot and LookAtHotspot read those
 * states and flags such as _orderedFood, _isJuiceDone and _cribOn to pick which hotspots show and
 * which cutscene starts, and each cutscene start goes through CanSwitchCutscenes.
 */
using UnityEngine;
using System.Collections.Generic;
using AC;
using UnityEngine.Analytics;


public class DehydrationSceneManager : Singleton<DehydrationSceneManager> {
  	
	public ManagedSound ryanVO;
  public ManagedSound jalmeraLaugh;
  public ManagedSound jalmeraBreath;
  public ManagedSound jalmeraCry;
  public SceneState trayState;
  public Cutscene returnFromOutsideCutscene;
  public Cutscene wontStopCutscene;
  public Cutscene colorsThatHealCutscene;
  public Cutscene hungryCutscene;
  public Cutscene oceanCutscene;
  public Cutscene boxDropScreamCutscene;
  public Cutscene drinksGreedilyCutscene;
  public Cutscene iKnowYoureThirstyCutscene;
  public Cutscene endSceneCutscene;
  public List<Hotspot> hotspots;
  /// <summary>
  /// Each entry's hotspot becomes a key of _spotsDict, so a hotspot listed twice makes Awake throw
  /// on the duplicate key, and a hotspot with no entry makes the EnterHotspot and completion
  /// lookups throw.
  /// </summary>
  public DehydrationHotspot[] hotspotConfig;
  private Dictionary<Poems, PoemState> _poems;
  private Dictionary<Hotspot, DehydrationHotspot> _spotsDict;
  public RyanDehydrationControl ryanController;

  private Poems _currentPoem;
  private Hotspot _currentHotspot;
  private Cutscene _activeCutscene;
  /// <summary>
  /// Stays at -1 until WontStop starts, which sets it to 0, and each AdvanceCrying adds 1. Hungry
  /// can only be read at exactly 1, and the phone interact spot stays off while the level is below
  /// 1.
  /// </summary>
  private int _jalmeraCryLevel = -1;
  private ManagedSound _currentJalmeraSound;

  // Poem States
  public bool _readingPoem;
  public bool _orderedFood;    
  /// <summary>
  /// Set when BounceHereWeGo or BoxDropScreamLouder starts and cleared only when BounceHeWontStop
  /// or BoxDropIDontCatchIt completes, so cutscene switching stays blocked across the poems in
  /// between.
  /// </summary>
  public bool _isStitchedCutsceneRunning;
  public bool _isSittingDown;
  public bool _isJalmeraInCrib;
  public bool _isJuiceDone;
  public bool _cribOn;
  public bool _isHungry;
  public bool _isBounced;
  public BezierPath bezierPathCrib;
  public BezierPath bezierPathOutside;
  public BezierPath bezierPathPrayer;
  public ManagedSound outsideRainSound;

  public bool IsJuiceDone{
    get{ return _isJuiceDone; }
    set{ _isJuiceDone = value; }
  }
  
	private void Awake(){
    _isSittingDown = true;
    _isJuiceDone = false;
    _cribOn = false;
    _isBounced = false;
    _isHungry = false;
    // The poem table must exist before anything indexes _poems. Every hotspot is turned off before
    // the colors viz is turned on, so that viz is the only one on at start.
    SetupPoemDictionary();
    SetupSpotsDictionary();
    DisableHotSpots();

     
    // Gives completion handling and re-entry a current spot before any EnterHotspot call has
    // happened.
    _currentHotspot = FindHotspotByName ( "HotspotChairInteract"  );
    Hotspot viz = FindHotspotByName ( "HotspotColorsThatHealViz"  );
    viz.TurnOn();

    // Subscribe to events
    Events.instance.AddListener<DialogueTextEvent>(OnDialogueTextEvent);
    Events.instance.AddListener<DialogueTextCompleteEvent>(OnDialogueTextCompleteEvent);
  }

  private void Start() {
    
  }
  
  public PoemState GetPoemState( Poems poem ){
    // Every defined Poems value is present from Awake, so this only throws for a value outside the
    // enum.
    return _poems[poem];
  }

  private void SetupSpotsDictionary(){
    _spotsDict = new Dictionary<Hotspot, DehydrationHotspot>();
    for( int i = 0; i < hotspotConfig.Length; i++){
      _spotsDict.Add( hotspotConfig[i].hotspot, hotspotConfig[i] );
    }
  }

  private void SetupPoemDictionary(){
    _poems = new Dictionary<Poems, PoemState>();
    // Seeds None for every enum member, which lets the rest of the class index _poems directly
    // without TryGetValue.
    var values = System.Enum.GetValues(typeof(Poems));
    foreach(Poems val in values){
      _poems.Add(val, PoemState.None);
    }
  }

  private void DisableHotSpots(){
    for( int i = 0; i < hotspots.Count; i++ ){
      hotspots[i].TurnOff();
    }
  }

  private void Update() {
    // K fades the voice over one second and raises a parameterless completion event, finishing the
    // current poem the same way the end of dialogue does. P starts the end cutscene directly,
    // without going through CanSwitchCutscenes.
    if(Input.GetKeyDown(KeyCode.K)){
     ryanVO.FadeAndStop(1);
     Events.instance.Raise( new DialogueTextCompleteEvent() );
    }

    if(Input.GetKeyDown(KeyCode.P)){
     
      endSceneCutscene.Interact();
    }
   
  }

  // Called from Poem cutscenes
  public void ReadPoem(Poems poem) {
    // Only one poem plays at a time, and the completion handler is what clears _readingPoem.
    if( _readingPoem ){
      Debug.Log( "ReadPoem Failed: already reading");
      return;
    }

    PoemState ps;
    if(_poems.TryGetValue(poem, out ps)){
      if(ps == PoemState.Complete){
        Debug.Log( "ReadPoem Failed: poem complete");
        return;
      }

      // Hungry is accepted only after WontStop set the cry level to 0 and one AdvanceCrying raised
      // it to 1. At -1, 0 or 2 the call is dropped without a log.
      if(poem == Poems.Hungry && _jalmeraCryLevel != 1){
        return;
      }

      if(poem == Poems.HateThisChair){
        DisableHotSpots();
      }


      // A poem already in the Began state falls through without restarting, so only None starts
      // playback. The voice clip index is the poem's underlying enum value, so the order of Poems
      // must match the clips in ryanVO.
      if( ps == PoemState.None ){
        _poems[poem] = PoemState.Began;
        _currentPoem = poem;
        _readingPoem = true;
        ryanVO.PlayAtIndex( (int)poem );
        PlayJalmeraAudio( poem );
        
        if( poem == Poems.BounceHereWeGo || poem == Poems.BoxDropScreamLouder){
          _isStitchedCutsceneRunning = true;
        }
      } 


    }else{
      Debug.LogError("Cannot find specified Poem: "+poem);
    }
  }
	
  public void LookAtHotspot( Hotspot lookAtHotspot ){
    // Looking at any active spot re-enters the current spot, not the looked-at one, which
    // refreshes which hotspots are on before the named checks below.
    if(lookAtHotspot.IsOn()){
        EnterHotspot( _currentHotspot);
    }

    // Each named check starts a cutscene only when the previous poem is Complete and the next is
    // not. This forms a chain from ColorsThatHeal to TheOceanMaybe to WontStop, while the phone
    // cutscene needs BounceLoveYourGiggle complete.
    if(lookAtHotspot.gameObject.name == "HotspotPhoneViz" && lookAtHotspot.IsOn() && 
        _poems[Poems.Hungry] != PoemState.Complete &&
        _poems[Poems.BounceLoveYourGiggle] == PoemState.Complete && !_readingPoem ){

        ActivateCutscene( hungryCutscene );
        _isHungry = true;
    }

    if( lookAtHotspot.gameObject.name == "HotspotOceanViz" && lookAtHotspot.IsOn() && 
      _poems[Poems.ColorsThatHeal] == PoemState.Complete &&  
      _poems[Poems.TheOceanMaybe] != PoemState.Complete && !_readingPoem){
      
      ActivateCutscene( oceanCutscene );
    }

    if( lookAtHotspot.gameObject.name == "HotspotOceanVizAway" && lookAtHotspot.IsOn() &&
        _poems[Poems.TheOceanMaybe] == PoemState.Complete &&  
        _poems[Poems.WontStop] != PoemState.Complete && !_readingPoem){

        
        ActivateCutscene( wontStopCutscene );
        EnterHotspot(  _currentHotspot);
    }

    if(  lookAtHotspot.gameObject.name == "HotspotColorsThatHealViz" && lookAtHotspot.IsOn() &&
       _poems[Poems.ColorsThatHeal] != PoemState.Complete ){
        
        if( !_readingPoem ){
          ActivateCutscene( colorsThatHealCutscene );
        }

      // Passing null turns every listed hotspot off, because ArrayContainsHotspot finds nothing in
      // a null array.
      ToggleHotspots(null);
    }
  } 

  public void EnterHotspot( Hotspot currentHotSpot ){
    
    _currentHotspot = currentHotSpot;
    
    DehydrationHotspot ds = _spotsDict[currentHotSpot];

    // enter hot spot -> looking around
   
    Hotspot[] spotsToTurnOn = ds.activeHotspotsOnEnter;
    
    ToggleHotspots( spotsToTurnOn); 
    
    #region Analytics

    if (currentHotSpot != null) {
			  Analytics.CustomEvent( "Dehydration:Hotspot", new Dictionary<string, object>
        {
          { "Target", currentHotSpot.name},
          { "Time", Time.timeSinceLevelLoad}
        }
      );
    }
    #endregion
        
    // Until TheOceanMaybe and then WontStop are complete, entering any spot other than the two
    // chair spots hides everything and shows only the matching ocean viz. It then returns before
    // the crib and window logic. For example, at the window with TheOceanMaybe done but WontStop
    // not begun, only HotspotOceanVizAway ends up on.
    if(_currentHotspot.gameObject.name != "HotspotChairInteract" && _currentHotspot.gameObject.name != "HotspotInFrontOfChair" && _poems[Poems.TheOceanMaybe] != PoemState.Complete ){

      // before finding final queue ( so model does not cover up looking at viz )
      DisableHotSpots();
      FindHotspotByName("HotspotOceanViz").SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver );
      return;
    }else if( _currentHotspot.gameObject.name != "HotspotChairInteract" && _currentHotspot.gameObject.name != "HotspotInFrontOfChair" && _poems[Poems.WontStop] != PoemState.Complete && _currentPoem != Poems.WontStop ){
      DisableHotSpots();
      FindHotspotByName("HotspotOceanVizAway").SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver );
      return;

    }else if( _currentHotspot.gameObject.name == "HotspotOutsideDoor"){
      if(_poems[Poems.WontStop] == PoemState.Complete){
        ActivateCutscene(_currentHotspot);
      }
      
    }else if(_currentHotspot.gameObject.name == "HotspotMonitor"){
      // _isBounced makes the monitor cutscene start at most once, even when later entries pass the
      // Shh check again.
      if(_poems[Poems.Shh] == PoemState.Complete && !_isBounced){
        _isBounced = true;

        ActivateCutscene(_currentHotspot);
      }
    }else if(_currentHotspot.gameObject.name == "HotspotInFrontOfChair" || _currentHotspot.gameObject.name == "HotspotPhoneInteract" ){
      // Once food is ordered and the juice is not done, the tray replaces the chair as the next
      // target.
      if(_orderedFood && !_isJuiceDone){
        FindHotspotByName("HotspotTray").TurnOn();
      }else{
        FindHotspotByName("HotspotChairInteract").TurnOn();
      }
    }else if(_currentHotspot.gameObject.name == "HotspotTray"){
      if(!_isJuiceDone && _orderedFood){
        ToggleHotspots(null);
        FindHotspotByName("HotspotJuice1").TurnOn();
      }
    }else{
      ActivateCutscene(_currentHotspot);
    } 

    // After the juice is done, reaching any of these three spots plays the thirsty cutscene once,
    // guarded by _cribOn. The room is then narrowed to the crib, and the door, monitor and phone
    // spots are switched off.
    if(_currentHotspot.gameObject.name == "HotspotJuice2" || _currentHotspot.gameObject.name == "HotspotInFrontOfChair" || _currentHotspot.gameObject.name == "HotspotBathroomDoor" ){
      if(_isJuiceDone){
        
        if(!_cribOn){
          ActivateCutscene(iKnowYoureThirstyCutscene);
          Debug.Log("Turn On Crib");

          _cribOn = true;  
        }

        FindHotspotByName("HotspotCrib").TurnOn();
        FindHotspotByName("HotspotOutsideDoor").TurnOff();
        FindHotspotByName("HotspotMonitor").TurnOff();
        FindHotspotByName("HotspotPhoneViz").SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver );
        FindHotspotByName("HotspotPhone").TurnOff();
        FindHotspotByName("HotspotPhoneInteract").TurnOff();
      }
        
    }

    // The lighting cue and the next hotspot follow the furthest stage reached: the crib first,
    // then the phone while hungry with no order placed, then the food spot.
    if(_currentHotspot.gameObject.name == "HotspotWindow"){

        if( _cribOn ){
          CathedralLightManager.instance.CueGroupByName ( "CribSpot", 3.0f );
          FindHotspotByName("HotspotCrib").TurnOn();
        }else if(_isHungry && !_orderedFood){
          CathedralLightManager.instance.CueGroupByName ( "PhoneSpot", 3.0f );
          FindHotspotByName("HotspotPhone").TurnOn();
        }else if( _orderedFood ){
          CathedralLightManager.instance.CueGroupByName ( "FoodSpot", 3.0f );
          FindHotspotByName("HotspotInFrontOfChair").TurnOn();
        }

    }

  }

  public void DockCamera(){
    // The guide component is enabled before each call, and StopFollowTrack disables it again after
    // stopping.
    KickStarter.player.GetComponent<GuideDehydration>().enabled = true;
    KickStarter.player.GetComponent<GuideDehydration>().DockCamera();
  }

  public void UnDockCamera(){
    KickStarter.player.GetComponent<GuideDehydration>().enabled = true;
    KickStarter.player.GetComponent<GuideDehydration>().UnDockCamera();
  }


  // follow 
  public void GoToCrib(){
    KickStarter.player.GetComponent<GuideDehydration>().enabled = true;
    KickStarter.player.GetComponent<GuideDehydration>().FollowTrack( bezierPathCrib );
  }

  public void GoToOutside(){
    KickStarter.player.GetComponent<GuideDehydration>().enabled = true;
    KickStarter.player.GetComponent<GuideDehydration>().FollowTrack( bezierPathOutside );
    // Parenting the rain sound to the player makes it travel along the path with them, and
    // StopFollowTrack detaches it again.
    outsideRainSound.transform.parent = KickStarter.player.transform;
  }


  public void GoToPrayer(){
    KickStarter.player.GetComponent<GuideDehydration>().enabled = true;
    KickStarter.player.GetComponent<GuideDehydration>().FollowTrack( bezierPathPrayer );
  }

  public void StopFollowTrack(){
    KickStarter.player.GetComponent<GuideDehydration>().StopFollow();
    KickStarter.player.GetComponent<GuideDehydration>().enabled = false;
    outsideRainSound.transform.parent = null;
  }

  
  // enable and disable
  private void ToggleHotspots(Hotspot[] spotsToTurnOn) {
    // Spots in the array are turned on with three exceptions: the window interact while a poem is
    // being read, the phone interact before the cry level reaches 1, and the phone viz once Hungry
    // is complete, which instead raises this flag. SendMessage with DontRequireReceiver skips
    // objects that lack TurnOn or TurnOff without an error.
    bool isPhoneSpecial = false;
    for ( int i = 0 ; i < hotspots.Count ; ++i ) {
      var spot = hotspots[i];
      if (ArrayContainsHotspot(spotsToTurnOn, spot)) {
        
        if( _readingPoem && spot.gameObject.name == "HotspotWindowInteract"){

          spot.SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver );
        }else if(spot.gameObject.name == "HotspotPhoneInteract" && _jalmeraCryLevel < 1){
            spot.SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver );
        }else if(spot.gameObject.name == "HotspotPhoneViz" && _poems[Poems.Hungry] == PoemState.Complete){
          isPhoneSpecial = true;
          spot.SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver );
        }else{   
         
          spot.SendMessage("TurnOn", SendMessageOptions.DontRequireReceiver );
        }
      } else {
        spot.SendMessage("TurnOff", SendMessageOptions.DontRequireReceiver );
      }
    }

    // After the loop, the phone pair is forced on once the viz has been swapped out, and forced
    // off once food is ordered, overriding whatever the loop set.
    if(isPhoneSpecial && !_orderedFood){
      
      FindHotspotByName("HotspotPhone").TurnOn();
      FindHotspotByName("HotspotPhoneInteract").TurnOn();
    }else if(_orderedFood ){
     
      FindHotspotByName("HotspotPhone").TurnOff();
      FindHotspotByName("HotspotPhoneInteract").TurnOff();
    } 
  }
	
  private void ActivateCutscene(Cutscene cutscene){
    if(CanSwitchCutscenes()){
      _activeCutscene = cutscene;
      _activeCutscene.Interact();
    }
    
  }

  /// <summary>
  /// Starts the cutscene configured for this spot, if it has one. The Cutscene overload checks the
  /// same guard again.
  /// </summary>
  private void ActivateCutscene(Hotspot spot){
        
    if(CanSwitchCutscenes()){
      DehydrationHotspot ds = _spotsDict[spot];

      if(ds.cutscene != null){
        ActivateCutscene(ds.cutscene); 
      }
    }
  }

  private bool CanSwitchCutscenes(){
    // game not "ready" for switching cutscenes if reading a poem, etc
    if((_readingPoem || _isStitchedCutsceneRunning) ){
      return false;
    }

    // the current cutscene blocks switching while it is still running
    if(_activeCutscene != null){
      if( _activeCutscene.IsCurrentCutscene() ){
        return false;
      }else{
        // A cutscene that is no longer running is forgotten here, so later checks do not ask it
        // again.
        _activeCutscene = null;
      }
    }

    return true;
  }

	private void PlayJalmeraAudio( Poems poem ){
    switch( poem ){
      
      // WontStop starts the cry at level 0 and records it as the sound the fade methods act on.
      // BounceHereWeGo pauses that cry over one second.
      case Poems.WontStop:
      _jalmeraCryLevel = 0;
      jalmeraCry.PlayAtIndex( _jalmeraCryLevel, true, true, false );
      _currentJalmeraSound = jalmeraCry;
      break;

      case Poems.BounceHereWeGo:
      jalmeraCry.FadeAndPause(1);
      break;
      
      default:
      break;
    }
  }

  public void AdvanceCrying(){
    // Each call moves jalmeraCry to the next clip index.
    _jalmeraCryLevel++;
    jalmeraCry.PlayAtIndex( _jalmeraCryLevel, true, true, false );
  }

  public void FadeOutJalmeraAudio(float fadeTime){
    // This stays null until WontStop has started, so fades called before then do nothing.
    if(_currentJalmeraSound != null){
      _currentJalmeraSound.FadeOut(fadeTime);
    }
  }

  public void FadeInJalmeraAudio(float fadeTime){
    if(_currentJalmeraSound != null){
      _currentJalmeraSound.FadeIn(fadeTime);
    }
  }
 
  public void OrderFood() {
    // The flag is set even when trayState is missing and only the error is logged.
    _orderedFood = true;
    
    if(trayState != null){
      trayState.Interact();
    }
		else {
			Debug.LogError("Missing Tray Scene State");
		}
  }

  public void SitDown(){
    _isSittingDown = true;
  }

  private bool ArrayContainsHotspot(Hotspot[] spots, Hotspot spot){
    if(spots != null){
      for ( int j = 0 ; j < spots.Length ; ++j ) {
        if (spot == spots[j] ) {
          return true;
        }
      }
    }
    return false;
  }

  private void FinishPoem() {
    // Marks whichever poem ReadPoem last started, since the method takes no poem argument.
    _poems[_currentPoem] = PoemState.Complete;
  }


  /// EVENTS

  private void OnDialogueTextEvent(DialogueTextEvent e){
    // Stop Crying From Prayer
    if( e.clipName == "Prayer" && e.line == 13 ){
      Debug.Log("Jalmera stops crying");
      // At that dialogue line the cry advances one level and pauses over five seconds. Look and
      // StartBreath are invoked by name, so renaming either method silently breaks these delayed
      // calls.
      AdvanceCrying();
      jalmeraCry.FadeAndPause(5.0f);
      Invoke("Look", 3.0f);
      Invoke("StartBreath", 5.0f);
    }
  }

  public void Look(){
    ryanController.SitEnd();
  }

  public void StartBreath(){
    jalmeraBreath.PlayAndFade(4);
  }

  public void OnDialogueTextCompleteEvent(DialogueTextCompleteEvent e){
    // Repeated completion events for a finished poem are ignored, so the hotspot refresh and
    // PoemFinishedEvent happen once per poem.
    if( _poems[_currentPoem] == PoemState.Complete ) return;

      // _readingPoem is cleared before ToggleHotspots so the window interact is not held off by
      // the reading check.
      _readingPoem = false;
      FinishPoem();

      Hotspot[] activateHotSpots = _spotsDict[_currentHotspot].activeHotspotsOnEnter;
      
      ToggleHotspots(activateHotSpots);

      if ( _currentPoem == Poems.BounceHeWontStop || _currentPoem == Poems.BoxDropIDontCatchIt){
        _isStitchedCutsceneRunning = false;
      }

      // Completing TheOceanMaybe re-enters the current spot so that EnterHotspot moves on to the
      // WontStop viz.
      if( _currentPoem == Poems.TheOceanMaybe){
        EnterHotspot(_currentHotspot);
      }

      // Finishing BounceHeWontStop at the window interact sets the current spot back to the window
      // and re-enters it, which runs the window's lighting and next-target choice.
      if( _currentPoem == Poems.BounceHeWontStop && _currentHotspot.gameObject.name == "HotspotWindowInteract"){
        _currentHotspot = FindHotspotByName ( "HotspotWindow" );
        EnterHotspot( _currentHotspot);
      }
      
      if(_currentHotspot.gameObject.name == "HotspotWindow" && _readingPoem ){
        
        Hotspot windowInteract = FindHotspotByName( "HotspotWindowInteract" );
        windowInteract.TurnOff();
      }

     // Raised last, after the poem state and hotspots have been updated.
     Events.instance.Raise(new PoemFinishedEvent( _currentPoem ));
      

  }
  
  private void RemoveHotspotByName(string hotspotName){
    for ( int i = 0 ; i < hotspots.Count ; ++i ) {
      if (hotspots[i].gameObject.name == hotspotName ) {
        
        // Only the first match is handled: its object is deactivated and dropped from hotspots, so
        // later name lookups and toggles no longer see it.
        hotspots[i].gameObject.SetActive(false);
        hotspots.RemoveAt(i);
        break;
      }
    }
  }

  private Hotspot FindHotspotByName(string hotspotName){
    // A linear search by GameObject name that returns the first match. When nothing matches, it
    // logs an error and returns null.
    for ( int i = 0 ; i < hotspots.Count ; ++i ) {
      var spot = hotspots[i];
      if (spot.gameObject.name == hotspotName ) {
        
        return spot;
      }
    }
    
    Debug.LogError("Cannot find hotspot name: "+hotspotName, this);
    return null;
  }


  private void OnDestroy(){
    if(_poems != null) _poems.Clear();
    if(_spotsDict != null) _spotsDict.Clear();
    // Unsubscribing keeps Events.instance from calling these handlers on a destroyed object.
    Events.instance.RemoveListener<DialogueTextEvent>(OnDialogueTextEvent);
    Events.instance.RemoveListener<DialogueTextCompleteEvent>(OnDialogueTextCompleteEvent);
	}

}



/// <summary>
/// Raised for each dialogue line. The manager reads only clipName and line.
/// </summary>
public class DialogueTextEvent: GameEvent{
  public string clipName { get; private set;}
  public int line {get; private set;}
  public int totalLines {get; private set;}

  public DialogueTextEvent(string _clipName, int _line, int _totalLines){
    clipName = _clipName;
    line = _line;
    totalLines = _totalLines;
  }
}

public class DialogueTextCompleteEvent: GameEvent{
  public string clipName { get; private set;}
  /// <summary>
  /// The parameterless form is the one the K key raises, leaving clipName null. The completion
  /// handler never reads clipName.
  /// </summary>
  public DialogueTextCompleteEvent( ) { }
  public DialogueTextCompleteEvent( string _clipName ) {
    clipName = _clipName;
  }
}

public class PoemFinishedEvent : GameEvent {
  public Poems poem;
  public PoemFinishedEvent(Poems _poem){
    poem = _poem;
  }
}

public class AdriftPoemFinishedEvent : GameEvent {
  public AdriftPoems poem;
  public AdriftPoemFinishedEvent(AdriftPoems _poem){
    poem = _poem;
  }
}

public class PrayerAnswerEvent : GameEvent { }
