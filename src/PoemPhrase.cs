/*
 * Plays a poem as a chain of lines, each a text mesh whose renderer is shown on a timer; in String
 * mode each line's clip also plays on an AudioSource. Awake links the lines so the root object is
 * parentPoemPhrase of every line and each line points at its nextLine. Tag messages activate the
 * root or broadcast Deactivate down the chain, and Update runs the timers and hands over to the
 * next line when a clip ends. Deactivating an unfinished poem makes the root save the current line
 * and every renderer's visibility, and the next activation restores them and resumes there.
 */
using UnityEngine;
using System.Collections.Generic;

public class PoemPhrase : MonoBehaviour {
	
	/// <summary>
	/// String lines wait for their clip to end before the next line starts; any other value
	/// activates the whole chain at once, and each line then runs only on textDelay and duration.
	/// </summary>
	public AudioTime type = AudioTime.Timer;
	public AudioSource player;
	public AudioClip audio;
	public bool hideAfterClip = false;
	/// <summary>
	/// How long a timer line stays visible after it appears; -1 keeps it shown until it is
	/// deactivated.
	/// </summary>
	public float duration = -1;
	public float audioDelay;
	public float textDelay;
	
	public PoemPhrase parentPoemPhrase;
	private PoemPhrase currentLine;
	public PoemPhrase nextLine;
	private bool isWaitingForAudio;
	private bool isWaitingForText;
	private bool hasStartedAudio;
	
	public bool isPaused = false;
	private bool isDone = false;
	
	/// <summary>
	/// The line to resume from, set by Pause on the root.
	/// </summary>
	private PoemPhrase pauseLine;
	
	/// <summary>
	/// Visibility of every line at pause time, keyed by object name, so line names must differ from
	/// one another.
	/// </summary>
	Dictionary<string, bool> pauseVisibility = new Dictionary<string, bool>();
	
	private float audioTimer;
	private float textTimer;
	
	private bool _isActive = false;
	
	public bool isActive
	{	
		get { 
			return _isActive;
		}
	}
	
	// TEXT
	private TextMesh textObject;
	public int maxLineChars = 35;
	private string[] words;
	private string result;
	private int charCount;
	
	
	void Awake ()
	{
		textObject = GetComponent<TextMesh>();
		player = GetComponent<AudioSource>();
		if(player == null)
		{
			player = transform.parent.GetComponent<AudioSource>();
		}
		// A line with no children under a non-poem parent is its own root; a leaf under a root
		// gets parentPoemPhrase from the root's Awake instead.
		if( transform.childCount == 0 && transform.parent.GetComponent<PoemPhrase>() == null )
		{	
			parentPoemPhrase = this;
		}
		else if( transform.childCount == 1 )
		{	
			parentPoemPhrase = this;
			if( nextLine == null){
				nextLine = transform.GetChild(0).GetComponent<PoemPhrase>();
				nextLine.parentPoemPhrase = this;
			}
		}
		else if( transform.childCount > 1 )
		{	
			parentPoemPhrase = this;
			
			// Children are found by name (Line01, Line02 and so on), so three children need Line01
			// to Line03; each links to the next unless nextLine is already set, and the last gets
			// none here.
			for( int i = 1; i <= transform.childCount; i++){
				PoemPhrase poem = transform.FindChild( "Line"+i.ToString("D2") ).GetComponent<PoemPhrase>();
				poem.parentPoemPhrase = this;
				if( i == 1 && nextLine == null){
					nextLine = poem;
				}
				if( poem.nextLine == null && i < transform.childCount ){
					poem.nextLine = transform.FindChild( "Line"+(i+1).ToString("D2") ).GetComponent<PoemPhrase>();
				}
			}
		}
	}
	
	void Start ()
	{
		// Lines start hidden; the text is wrapped once here from whatever the TextMesh holds.
		GetComponent<Renderer>().enabled = false;
		updateText();
	}
	
	public void OnTagMessage( string msg )
	{	
		if( msg == "OnTagActivated")
		{	
			if(!isActive)
			{
				Activate();
			}
		}
		else if( msg == "OnTagDeactivated")
		{
			if(isActive)
			{
				Debug.Log("Tag Deactivated: "+name);
				BroadcastMessage("Deactivate", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	// ACTIVATE POEM
	public void Activate(){
		TagMonitor.AddTag("PoemPhrasePlaying");
		// Recording the line on the root lets Pause know where the poem stopped.
		parentPoemPhrase.currentLine = this;
		if( type == AudioTime.String ){
			if(isPaused){
				// On resume, the saved visibility is restored for this object and each named child
				// before playback continues.
				this.GetComponent<Renderer>().enabled = pauseVisibility[this.name];
				Debug.Log( "Restore Vis: "+ this.name + " : " + this.GetComponent<Renderer>().enabled );
				foreach( KeyValuePair<string, bool> kvp in pauseVisibility )
				{
					if( kvp.Key == this.name ) {
						this.GetComponent<Renderer>().enabled = kvp.Value;
					}else{
						transform.FindChild(kvp.Key).GetComponent<Renderer>().enabled = kvp.Value;
					}
				}
				
				isPaused = false;
			}
			// After a pause the root hands off to the saved line, which then takes the normal path
			// because it is not its own pauseLine.
			if( pauseLine != null && pauseLine != this ){
				parentPoemPhrase.SendMessage("OnTagMessage", "PoemResumed", SendMessageOptions.DontRequireReceiver);
				pauseLine.Activate();
				pauseLine = null;
			}else{
				if( parentPoemPhrase == this){
					parentPoemPhrase.SendMessage("OnTagMessage", "PoemBegan", SendMessageOptions.DontRequireReceiver);
				}
				player.clip = audio;
				player.loop = false;
				
				// The clip isn't played here; Update starts it once audioDelay has passed.
				isWaitingForAudio = true;
			
				audioTimer = 0;
				textTimer = 0;
				hasStartedAudio = false;
			}
		}else{
			Debug.Log( "Activated: "+ this.name );
			// Timer lines activate their successor at once, so the whole chain displays together,
			// each line after its own delay.
			isWaitingForText = true;
			textTimer = 0;
			if( nextLine != null ){
				nextLine.Activate();
			}
		}
		
		_isActive = true;
		isDone = false;
	}
	
	// DEACTIVATE POEM
	public void Deactivate(){
		TagMonitor.RemoveTag("PoemPhrasePlaying");
		Debug.Log("Deactivated: "+name);
		_isActive = false;
		// Only the root saves a pause, and only when the last line has not yet ended.
		if(!isDone){
			if( parentPoemPhrase == this ){
				Pause();
			}
		}
		GetComponent<Renderer>().enabled = false;

		isWaitingForAudio = false;
		isWaitingForText = false;
		if ( player != null ) {
		player.Stop();
		}
	}
	
	public void Pause(){
		Debug.Log( "Pause: " + currentLine );
		pauseLine = currentLine;
		isPaused = true;
		// The snapshot covers this object as well as its children, and it is taken before
		// Deactivate hides the renderer.
		PoemPhrase[] poems = GetComponentsInChildren<PoemPhrase>();
		pauseVisibility = new Dictionary<string, bool>();
		foreach( PoemPhrase poem in poems )
		{
			pauseVisibility[poem.name] = poem.GetComponent<Renderer>().enabled;
		}
		pauseVisibility[this.name] = GetComponent<Renderer>().enabled;
	}
	
	void Update()
	{
		if( isWaitingForAudio )
		{
			
			bool skip = false;
			if( Application.isEditor ){
				skip = Input.GetKey(KeyCode.N);
			}
			
			// In the editor, holding N jumps to 0.05 s before the clip's end once 0.2 s have
			// played, which the end check then treats as finished.
			if( skip && player.clip && player.time > 0.2 ){
				player.time = player.clip.length-0.05f;
			}
			
			// IF AUDIO IS FINISHED
			if(player.clip != null && player.time >= player.clip.length - 0.1f)
			{	
				// MESSAGE
				SendMessage("OnTagMessage", "OnLineEnded", SendMessageOptions.DontRequireReceiver);
				
				// Setting textTimer to -100 stops the text check later in this same pass from
				// showing the line again.
				if(hideAfterClip){
					GetComponent<Renderer>().enabled = false;
					isWaitingForAudio = false;
					textTimer = -100;
				}
				player.Stop();
				isWaitingForAudio = false;
				
				// IF NEXT LINE
				if( nextLine != null )
				{	
					Debug.Log( "Activate Next Line " + nextLine.gameObject.name );
					nextLine.Activate();
				}
				else // NO NEXT LINE
				{
					// The last line marks the root done, so a later Deactivate won't save a pause,
					// then sends PoemEnded and then AfterPoemEnded to the root.
					parentPoemPhrase.isDone = true;
					TagMonitor.RemoveTag("PoemPhrasePlaying");
					// MESSAGE
					parentPoemPhrase.SendMessage("OnTagMessage", "PoemEnded", SendMessageOptions.DontRequireReceiver);
					parentPoemPhrase.SendMessage("OnTagMessage", "AfterPoemEnded", SendMessageOptions.DontRequireReceiver);
				}
			}	
			// INCREMENT TIMER
			audioTimer += Time.deltaTime;
			
			// IF TIME IS AFTER START, AND AUDIO HAS NOT BEEN STARTED
			if( audioTimer >= audioDelay && !hasStartedAudio ){
				// START AUDIO
				player.Play();
				// The flag stops Play from being called again on every frame after the delay.
				hasStartedAudio = true;
			}
			
			// WAIT TO DISPLAY TEXT
			textTimer += Time.deltaTime;
			// Text appears textDelay seconds after the audio starts; for example, audioDelay 1 and
			// textDelay 0.5 show it 1.5 s after activation.
			if( textTimer >= textDelay + audioDelay )
			{
				GetComponent<Renderer>().enabled = true;
			}
		}
		if( isWaitingForText ){
			textTimer += Time.deltaTime;
			if( textTimer >= textDelay ) 
			{	
				if( !GetComponent<Renderer>().enabled ){
					Debug.Log( "Show after delay: " + textTimer + " : " + textDelay + " : " + name );
				}
				GetComponent<Renderer>().enabled = true;
				// With textDelay 2 and duration 3, the line shows at 2 s and is deactivated at 5
				// s.
				if( textTimer >= textDelay + duration && duration != -1)
				{	
					Deactivate();
				}
		}
		}
	}
	
	protected void updateText() 
	{
		FormatString(textObject.text);
	}
	
	protected void FormatString( string text ) 
	{		
		// Wraps greedily: each word after the first adds its length plus one for the space, and a
		// word that would pass maxLineChars starts a new line.
		charCount = 0;

		words = text.Split(' ');
		result = string.Empty;
		
		for (int i = 0; i < words.Length; i ++) 
		{
			string word = words[i].Trim();
			if (i == 0) {
				result = words[0];
				textObject.text = result;
			}
			if (i > 0) 
			{
				charCount += word.Length + 1;
				if (charCount <= maxLineChars) {
					result = result + " " + word;
				} else {
					// The count restarts at zero without the wrapped word's length; with
					// maxLineChars 10, "aa bbbb cccc dd" gives counts 5, 10 and 13, so the result
					// is "aa bbbb cccc\n dd".
					charCount = 0;
					result = result + "\n " + word;
				}
				textObject.text = result;
			}
		}
	}
}
