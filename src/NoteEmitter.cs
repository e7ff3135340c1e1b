/*
 * Plays a song's note chart against the music clock and launches pooled note objects onto numbered
 * paths. StartGame resets two cursors into the selected CommandDataContainer and restarts the
 * music. Each LateUpdate then sends every command whose time has passed through SendCommand. A
 * note launch first queues a path, then a Release*Now call takes the oldest queued path, picks the
 * white or black pool by its parity and activates the first free note. The music stopping for a
 * second, an EndMusic command or CheatFinish leads to EndOfMusic, which shows the statistics once.
 */
using System;
using Enums;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animation))]
public class NoteEmitter : MonoBehaviour
{
	/// <summary>
	/// Static singleton reference, set by Initialize or found lazily in the scene by the Instance
	/// getter.
	/// </summary>
	private static NoteEmitter instance;
	/// <summary>
	/// Makes Initialize run its body only once per component.
	/// </summary>
	private bool initialized = false;

	// node emitter settings
	// bezier curve times: perfect (2.0f), good (2.0f + 0.05f), bad (2.0f + 0.1f)
	public float noteBezierTime = 2.0f;

	// event should be trigered 1 second before custoomer should press the key
	// therefore: perfect (2.0f - 1.0f), good (2.0f + 0.05f - 1.0f), bad (2.0f + 0.1f - 1.0f)
	public float noteEventTime = 1.0f;

	// count of normal white notes
	public int normalWhiteNotesCount = 20;
	// count of normal black notes
	public int normalBlackNotesCount = 15;
	// count of long white notes
	public int longWhiteNotesCount = 10;
	// count of long black notes
	public int longBlackNotesCount = 10;
	// count of slide white notes
	public int slideWhiteNoteCount = 5;
	// count of slide black notes
	public int slideBlackNoteCount = 5;
	// count of combo white notes
	public int comboWhiteNotesCount = 5;
	// count of combo black notes
	public int comboBlackNotesCount = 5;
	// count of double white notes
	public int doubleWhiteNotesCount = 5;
	// count of bonus notes
	public int bonusNotesCount = 5;

	// music audio source
	public AudioSource musicAudioSource;
	public float musicStartDelay;

	// time distance in which notes should be reseased.
	public float releaseNoteDelay;

	// note paths
	public NotePath[] notePaths;

	// handy max value of points you can get
	public int[] maxScoreValue = new int[] { 96828, 96828, 110262, 110262};
	public int[] maxComboAmount = new int[] { 21, 21, 24, 24};

	public int[] noteAmount = new int[] { 215, 215, 246, 246 };
	public int[] normalNoteAmount = new int[] { 100, 100, 100, 100 };
	public int[] longNoteAmount = new int[] { 100, 100, 100, 100 };
	public int[] slideNoteAmount = new int[] { 100, 100, 100, 100 };
	public int[] comboNoteAmount = new int[] { 100, 100, 100, 100 };
	public int[] doubleNoteAmount = new int[] { 100, 100, 100, 100 };

	// Normal white notes
	public NormalNote[] normalWhiteNotes;
	// Normal black notes
	public NormalNote[] normalBlackNotes;
	// Long white notes
	public LongNote[] longWhiteNotes;
	// Long black notes
	public LongNote[] longBlackNotes;
	// Slide white note
	public SlideNote[] slideWhiteNote;
	// Slide black note
	public SlideNote[] slideBlackNote;
	// Combo white notes
	public ComboNote[] comboWhiteNotes;
	// Combo black notes
	public ComboNote[] comboBlackNotes;
	// Double white notes
	public DoubleNote[] doubleWhiteNotes;
	// Bonus Note
	public BonusNote[] bonusNotes;
	
	// AI command containers for easy and normal modes
	public CommandDataContainer normalContainer;

	// AI command containers for hard modes
	public CommandDataContainer hardContainer;

	// Container for current song
	protected CommandDataContainer container;
	// Current playing command data index
	protected int currentItem;
	/// <summary>
	/// Cursor into container.data for odd-path sided commands, while currentItem handles every
	/// other command; StartGame resets both to 0.
	/// </summary>
	protected int currentBlackItem;

	// List of notes that should be played in nearest time
	private List<int> releaseNotePathList = new List<int>();

	// Player 1 information
	public BaseFigure figure1;

	// Player 2 information
	public BaseFigure figure2;

	public bool enableBot = true;

	// Set background
	public Special[] specialBackgroungs;

	/// <summary>
	/// Lookahead in seconds added to the music time before each cursor matches commands; being
	/// static it is shared by all instances, and Awake zeroes both so commands fire at their own
	/// time unless these are changed later.
	/// </summary>
	public static float WhiteNoteDelay = 0.175f;
	public static float BlackNoteDelay = 0.175f;

	// Get the NoteEmitter singleton instance
	public static NoteEmitter Instance
	{
		// Finds the scene's NoteEmitter on first access and initializes it; if none exists it
		// returns null and searches again on the next access.
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<NoteEmitter>();
				if (instance != null)
				{
					instance.Initialize();
				}
			}

			return instance;
		}
	}

	// Called on start or on first access to the instance
	public void Initialize()
	{
		// Repeated calls return here, so Start and the Instance getter can both call it.
		if (initialized == true)
		{
			return;
		}

		// Set the singleton instance
		instance = this;
		
		if (instance != null)
		{
			initialized = true;
		}
	}

	/// <summary>
	/// UpdateNotes splits these commands between its two cursors by path parity; any other command,
	/// DoubleNote included, is sent only by the white cursor.
	/// </summary>
	private Command[] sided_cmds = new Command[] { Command.ComboNote, Command.LongNote, Command.NormalNote, Command.SlideNote };

	private void Awake()
	{
		// The lookahead fields are static and outlive a scene, so they are zeroed on every load.
		WhiteNoteDelay = 0f;
		BlackNoteDelay = 0f;
		CloneNotes();

	}

	private void CloneNotes()
	{
		// An array holding a single prototype becomes a pool of the prototype plus that type's
		// count of clones, so normalWhiteNotesCount 20 gives 21 notes; arrays of any other length
		// are used as assigned.
		if (normalWhiteNotes.Length == 1)
			CloneNotesType(normalWhiteNotes[0], out normalWhiteNotes, normalWhiteNotesCount);

		if (normalBlackNotes.Length == 1)
			CloneNotesType(normalBlackNotes[0], out normalBlackNotes, normalBlackNotesCount);

		if (longWhiteNotes.Length == 1)
			CloneNotesType(longWhiteNotes[0], out longWhiteNotes, longWhiteNotesCount);

		if(longBlackNotes.Length == 1)
			CloneNotesType(longBlackNotes[0], out longBlackNotes, longBlackNotesCount);

		if(slideWhiteNote.Length == 1)
			CloneNotesType(slideWhiteNote[0], out slideWhiteNote, slideWhiteNoteCount);

		if(slideBlackNote.Length == 1)
			CloneNotesType(slideBlackNote[0], out slideBlackNote, slideBlackNoteCount);

		if(bonusNotes.Length == 1)
			CloneNotesType(bonusNotes[0], out bonusNotes, bonusNotesCount);
	
		if(comboWhiteNotes.Length == 1)
			CloneNotesType(comboWhiteNotes[0], out comboWhiteNotes, comboWhiteNotesCount);

		if(comboBlackNotes.Length == 1)
			CloneNotesType(comboBlackNotes[0], out comboBlackNotes, comboBlackNotesCount);

		if(doubleWhiteNotes.Length == 1)
			CloneNotesType(doubleWhiteNotes[0], out doubleWhiteNotes, doubleWhiteNotesCount);
	}

	/// <summary>
	/// Builds the pool with the source at index 0 followed by count clones, each placed at the
	/// source's position and rotation and under its parent; the name is reset because Instantiate
	/// appends a clone suffix.
	/// </summary>
	private void CloneNotesType<T>(T source, out T[] arr, int count) where T : Note
	{
		List<T> notes = new List<T>();
		notes.Add(source);
		for (int j = 0; j < count; j++)
		{
			T note = (Instantiate(source.gameObject, source.transform.position, source.transform.rotation) as GameObject).GetComponent<T>();
			note.transform.parent = source.transform.parent;
			note.gameObject.name = source.gameObject.name;
			notes.Add(note);
		}

		arr = notes.ToArray();
	}

	
	// Use this for initialization
	void Start()
	{
		// The music stays silent until StartGame, which SetOnePlayerGame schedules one second
		// later.
		musicAudioSource.Stop();
		// A missing or wrongly sized array is replaced by the four default values.
		if(maxScoreValue == null || maxScoreValue.Length != 4)
		{
			maxScoreValue = new int[] { 96828, 96828, 110262, 110262 };
		}

		// Initialize must run before FillPianoStaticFields, which copies the static instance into
		// Piano.
		Initialize();
		FillPianoStaticFields();
		SetOnePlayerGame();
	}

	private void SetOnePlayerGame()
	{
		// Easy and Normal share normalContainer, and Hard and Chopin share hardContainer; any
		// other value leaves container unchanged.
		switch (ProgressManager.Instance.Difficulty)
		{
			case Difficulty.Easy:
			case Difficulty.Normal:
				this.container = normalContainer;
				break;
			case Difficulty.Hard:
			case Difficulty.Chopin:
				this.container = hardContainer;
				break;
		}

		// Invoke looks StartGame up by its name string, so renaming that method breaks the call.
		Invoke("StartGame", 1f);
	}

	private void CheckDisconnected()
	{
	}
	
	private void MultiStartGame() { }



	public void StartGame()
	{
		if (DebuggerLog.Global)
			Debug.Log("==START GAME===");

		// gameUIInstance must be assigned by the time this runs.
		gameUIInstance.StartGame();

		// Resetting both cursors replays the chart from its first command, in step with music
		// restarted at sample 0.
		currentItem = 0;
		currentBlackItem = 0;

		StartMusic();

		if (sceneAnimation != null)
		{
			sceneAnimation.Play();
		}
	}
	
	// Sets Piano static variables
	private void FillPianoStaticFields()
	{
		Piano.noteEmitterInstance = instance;
	}
	
	
	/// <summary>
	/// Animation event handler; the event's intParameter is the path to queue.
	/// </summary>
	public void ChangeReleaseNotePath(AnimationEvent evt)
	{
		ChangeReleaseNotePathNow(evt.intParameter);
	}
		

	/// <summary>
	/// Appends the path to the FIFO queue and counts one released note in the GUI; each Release*Now
	/// call later consumes the oldest entry.
	/// </summary>
	public void ChangeReleaseNotePathNow(int path)
	{
		releaseNotePathList.Add(path);
		gameUIInstance.IncreaseReleasedNoteAmount(); 
	}


	// Get the note color of this path
	public NoteColor GetReleaseNoteColor(int path)
	{
		// Even paths are white and odd paths black (path 4 is white, path 3 black).
		// UpdateNotes sends odd paths through the black cursor.
		return (path & 1) == 0 ? NoteColor.White : NoteColor.Black;
	}
		

	/// <summary>
	/// Wrapper for a release with no delay.
	/// </summary>
	public void ReleaseNormalNote()
	{
		ReleaseNormalNoteNow(0);
	}

	/// <summary>
	/// Takes the first pooled note not in use. If every note is in use, the note is dropped and
	/// its path still leaves the queue.
	/// </summary>
	public void ReleaseNormalNoteNow(float delay = 0f)
	{
		// Indexing the queue throws if it is empty, so a path must be queued before any release.
		NoteColor noteColor = GetReleaseNoteColor(releaseNotePathList[0]);

		switch (noteColor)
		{
			case NoteColor.Black:
				{	
					for (int i = 0; i < normalBlackNotes.Length; i++)
					{
						if (normalBlackNotes[i].InUse == false)
						{
							normalBlackNotes[i].Use(releaseNotePathList[0], delay);
							break;
						}
						else if(i == normalBlackNotes.Length - 1)
						{
							break;
						}
					}
					break;
				}

			case NoteColor.White:
				{
					for (int i = 0; i < normalWhiteNotes.Length; i++)
					{
						if (normalWhiteNotes[i].InUse == false)
						{
							normalWhiteNotes[i].Use(releaseNotePathList[0], delay);
							break;
						}
						else if(i == normalWhiteNotes.Length - 1)
						{
							break;
						}
					}
					
					break;
				}
		}
		
		releaseNotePathList.RemoveAt(0);
	}

	/// <summary>
	/// The event's floatParameter is passed on as the note length.
	/// </summary>
	public void ReleaseLongNote(AnimationEvent evt)
	{
		ReleaseLongNoteNow(evt.floatParameter, 0f);
	}

	/// <summary>
	/// Pools like ReleaseNormalNoteNow over the long-note arrays: with every note busy nothing is
	/// launched, but the queued path is still dequeued.
	/// </summary>
	public void ReleaseLongNoteNow(float length, float delta = 0f)
	{
		NoteColor noteColor = GetReleaseNoteColor(releaseNotePathList[0]);
		
		switch (noteColor)
		{
			case NoteColor.Black:
				{	
					for (int i = 0; i < longBlackNotes.Length; i++)
					{
						if (longBlackNotes[i].InUse == false)
						{
							// The length is divided by 1000 before use, so 1500 becomes 1.5; delta
							// is passed through unchanged.
							longBlackNotes[i].Use(releaseNotePathList[0], length / 1000, delta);
							break;
						}
						else if(i == longBlackNotes.Length - 1)
						{
							break;
						}
					}
					break;
				}
			case NoteColor.White:
				{
					for (int i = 0; i < longWhiteNotes.Length; i++)
					{
						if (longWhiteNotes[i].InUse == false)
						{
							longWhiteNotes[i].Use(releaseNotePathList[0], length / 1000, delta);
							break;
						}
						else if(i == longWhiteNotes.Length - 1)
						{
							break;
						}
					}
					
					break;
				}
		}
		
		releaseNotePathList.RemoveAt(0);
	}


	/// <summary>
	/// The event's intParameter is cast to NoteSlideDirection.
	/// </summary>
	public void ReleaseSlideNote(AnimationEvent evt)
	{
		ReleaseSlideNoteNow(evt.intParameter);
	}

	public void ReleaseSlideNoteNow(int side, float delay = 0f)
	{
		NoteColor noteColor = GetReleaseNoteColor(releaseNotePathList[0]);

		switch (noteColor)
		{
			case NoteColor.Black:
				{	
					for (int i = 0; i < slideBlackNote.Length; i++)
					{
						if (slideBlackNote[i].InUse == false)
						{
							slideBlackNote[i].Use(releaseNotePathList[0], (Enums.NoteSlideDirection)side, delay);
							break;
						}
						else if(i == slideBlackNote.Length - 1)
						{
							break;
						}
					}
					break;
				}

			case NoteColor.White:
				{
					for (int i = 0; i < slideWhiteNote.Length; i++)
					{
						if (slideWhiteNote[i].InUse == false)
						{
							slideWhiteNote[i].Use(releaseNotePathList[0], (Enums.NoteSlideDirection)side, delay);
							break;
						}
						else if(i == slideWhiteNote.Length - 1)
						{
							break;
						}
					}
					
					break;
				}
		}
		
		releaseNotePathList.RemoveAt(0);
	}


	public void ReleaseComboNote(AnimationEvent evt)
	{
		ReleaseComboNoteNow(evt.floatParameter);
	}

	/// <summary>
	/// Like ReleaseLongNoteNow, this divides the length by 1000 before handing it to the combo
	/// note.
	/// </summary>
	public void ReleaseComboNoteNow(float length, float delay = 0f)
	{
		NoteColor noteColor = GetReleaseNoteColor(releaseNotePathList[0]);

		switch (noteColor)
		{
			case NoteColor.Black:
			{	
				for (int i = 0; i < comboBlackNotes.Length; i++)
				{
					if (comboBlackNotes[i].InUse == false)
					{
						comboBlackNotes[i].Use(releaseNotePathList[0], length / 1000, delay);
						break;
					}
					else if(i == comboBlackNotes.Length - 1)
					{
						break;
					}
				}
				break;
			}

			case NoteColor.White:
			{
				for (int i = 0; i < comboWhiteNotes.Length; i++)
				{
					if (comboWhiteNotes[i].InUse == false)
					{
						comboWhiteNotes[i].Use(releaseNotePathList[0], length / 1000, delay);
						break;
					}
					else if(i == comboWhiteNotes.Length - 1)
					{
						break;
					}
				}
				
				break;
			}
		}
		
		releaseNotePathList.RemoveAt(0);
	}
	
	public void ReleaseDoubleNote()
	{
		ReleaseDoubleNoteNow();
	}

	/// <summary>
	/// Double notes come only from the white pool.
	/// </summary>
	public void ReleaseDoubleNoteNow(float delay = 0f)
	{
		NoteColor noteColor = GetReleaseNoteColor(releaseNotePathList[0]);

		switch (noteColor)
		{
			case NoteColor.Black:
			{
				Debug.LogWarning("DOH! Black double notes NEVER EVER happen to exist!!");
				// An odd path is moved to a neighbouring even one: down by one if positive,
				// otherwise up, so 3 becomes 2 and -1 becomes 0.
				if (releaseNotePathList[0] > 0)
					releaseNotePathList[0]--;
				else releaseNotePathList[0]++;
					
				
				for (int i = 0; i < doubleWhiteNotes.Length; i++)
				{
					if (doubleWhiteNotes[i].InUse == false)
					{
						doubleWhiteNotes[i].Use(releaseNotePathList[0], delay);
						break;
					}
					else if(i == doubleWhiteNotes.Length - 1)
					{
						break;
					}
				}
				break;
			}
			
			case NoteColor.White:
			{
				for (int i = 0; i < doubleWhiteNotes.Length; i++)
				{
					if (doubleWhiteNotes[i].InUse == false)
					{
						doubleWhiteNotes[i].Use(releaseNotePathList[0], delay);
						break;
					}
					else if(i == doubleWhiteNotes.Length - 1)
					{
						break;
					}
				}
				
				break;
			}
		}
		
		releaseNotePathList.RemoveAt(0);
	}


	/// <summary>
	/// Asks the GUI to generate the event numbered -1.
	/// </summary>
	public void ReleaseSpecialAttack()
	{
		gameUIInstance.GenerateEvent(-1);
	}

	
	/// <summary>
	/// Skips the path queue: the position and score go straight to the first free bonus note, and
	/// nothing happens if all of them are busy.
	/// </summary>
	public void ReleaseBonusNote(Vector3 lPosition, int score)
	{
		for(int i = 0 ; i < bonusNotes.Length ; ++i)
		{
			if(bonusNotes[i].InUse == false)
			{
				bonusNotes[i].Use(lPosition, score);
				break;
			}
			else if(i == bonusNotes.Length - 1)
			{
				return;
			}
		}
	}
	
	// Start music from the beginning
	public void StartMusic()
	{
        musicAudioSource.timeSamples = 0;
        musicAudioSource.Play();
	}

	// Debug EventStub, Used only for testing purposes
	public void EventStub()
	{
	}

	/// <summary>
	/// Guards EndOfMusic; nothing in this class sets it back to false, so the statistics appear at
	/// most once per component.
	/// </summary>
	private bool endOfMusicSent = false;
	// Releases end of music event
	public void EndOfMusic()
	{
		if (!endOfMusicSent)
		{
			endOfMusicSent = true;
			if (musicAudioSource.isPlaying)
				musicAudioSource.Stop();
			
			gameUIInstance.ShowStatistics();
		}
	}

	// Release idle npc status
	public void TransitNPCsToIdle()
	{
		gameUIInstance.GoIdle();
	}
	
	// Play shake animation and loop or not
	public void PlayPathShakeAnimation(int pathNr, bool loop)
	{
		// pathNr indexes notePaths directly, so an out-of-range number throws.
		notePaths[pathNr].PlayShakeAnimation(loop);
	}
	
	// Stop shake animation
	public void StopPathShakeAnimation(int pathNr)
	{
		notePaths[pathNr].StopShakeAnimation();
	}
	

	void OnApplicationQuit()
	{
		Debug.Log("OnApplicationQuit");
	}


	// Pause Game In iPhone app
	void OnApplicationPause(bool pause)
	{
		if(DebuggerLog.PauseDebug) Debug.Log("OnPause: " + pause);
		// Both the pause and the focus callbacks lead here, so either losing focus or being
		// suspended pauses through the GUI.
		if (pause)
			PauseGame();
		else
			ResumeGame();
	}

	// Pause Game in iPhone app
	void OnApplicationFocus(bool focus)
	{
		if(DebuggerLog.PauseDebug) Debug.Log("OnFocus: " + focus);
		if (focus)
			ResumeGame();
		else
			PauseGame();
	}

	private void PauseGame()
	{
		if(DebuggerLog.PauseDebug) Debug.Log("Entering pause");
		// Unity object truthiness: false when the GUI is unassigned or destroyed.
		if (gameUIInstance)
		{
			if(DebuggerLog.PauseDebug) Debug.Log("Calling gameUIInstance");
			gameUIInstance.PauseGame(true);
		}
	}

	private void ResumeGame()
	{
		if (gameUIInstance)
		{
		}
	}

	// Cheat to test finishing
	public void CheatFinish(float adventage)
	{
		// Acts only in the Play state, so it cannot bring up the statistics from any other GUI
		// state.
		if (GameGUI.Instance.gameState == GameGUI.GameState.Play)
		{
			Debug.Log("FINISHED " + adventage);
			if (musicAudioSource.isPlaying)
				musicAudioSource.Stop();

			musicAudioSource.Stop();
			// Stops this object's own Animation, which RequireComponent guarantees is present.
			animation.Stop();
			GameGUI.Instance.advantagePercent = adventage;

			EndOfMusic();
		}
    }

    private bool inEnded;

	private bool wasPlaying;

	/// <summary>
	/// While the music plays, this cancels any pending end check and feeds the music clock to
	/// UpdateNotes; once the music stops after having played, it starts CheckEnded.
	/// </summary>
	private void LateUpdate()
    {
		// normal music playing update
        if (musicAudioSource.isPlaying)
		{
			if(inEnded)
			{
				StopCoroutine("CheckEnded");
				inEnded = false;
			}
			
			wasPlaying = true;
			if (gameUIInstance.gameState == GameGUI.GameState.Play)
				if (Time.timeScale > 0f)
				{
					// A zero timeScale holds both cursors. Otherwise each colour compares command
					// times with the music time plus its own lookahead.
					UpdateNotes(musicAudioSource.time + WhiteNoteDelay, musicAudioSource.time + BlackNoteDelay);
				}
		}
		else
		{
			// wasPlaying keeps the end check from firing before the music has ever started, and
			// inEnded keeps it from starting twice.
			if(!inEnded && wasPlaying)
			{
				if (gameUIInstance.gameState == GameGUI.GameState.Play)
				{
					StartCoroutine("CheckEnded");
				}
			}
		}
    }

    /// <summary>
    /// Waits one second, scaled by Time.timeScale, before ending the song; LateUpdate stops it by
    /// name if the music resumes meanwhile, which works because it was started by name.
    /// </summary>
    IEnumerator CheckEnded()
	{
		inEnded = true;
		yield return new WaitForSeconds(1f);
		inEnded = false;
		EndOfMusic();
	}

	/// <summary>
	/// Each CMD handler queues the command's path and releases at once, but the note takes the
	/// queue's front path, which is this path only when no earlier entry was waiting. The delay is
	/// how late the command is handled: time 10.30 for a command at 10.25 gives 0.05.
	/// </summary>
	void CMDReleaseNote(CommandData data, float time)
	{
		ChangeReleaseNotePathNow(data.path);
		ReleaseNormalNoteNow(time - data.time);
	}
		
	void CMDLongNote(CommandData data, float time)
	{
		ChangeReleaseNotePathNow(data.path);
		ReleaseLongNoteNow(data.length, time - data.time);
	}
		
	void CMDSlideNote(CommandData data, float time)
	{
		ChangeReleaseNotePathNow(data.path);
		ReleaseSlideNoteNow(data.slideDirection, time - data.time);
	}
		
	void CMDComboNote(CommandData data, float time)
	{
		ChangeReleaseNotePathNow(data.path);
		ReleaseComboNoteNow(data.length, time - data.time);
	}
		
	void CMDDoubleNote(CommandData data, float time)
	{
		ChangeReleaseNotePathNow(data.path);
		ReleaseDoubleNoteNow(time - data.time);
	}

	/// <summary>
	/// Note commands release notes, the other listed commands call the special, end or idle
	/// handlers, and any other command is ignored.
	/// </summary>
	public void SendCommand(CommandData data, float time)
	{
		switch(data.cmd)
		{
			case Command.Special:
					ReleaseSpecialAttack();
				break;
				
			case Command.EndMusic:
					EndOfMusic();
				break;
				
			case Command.NormalNote:
					CMDReleaseNote(data, time);
				break;
				
			case Command.LongNote:
					CMDLongNote(data, time);
				break;
				
			case Command.SlideNote:
					CMDSlideNote(data, time);
				break;
				
			case Command.ComboNote:
					CMDComboNote(data, time);
				break;
				
			case Command.DoubleNote:
					CMDDoubleNote(data, time);
				break;
				
			case Command.TransitNPCsToIdle:
					TransitNPCsToIdle();
				break;


            default:
					// do nothing
				break;
		}
	}
	
	private void UpdateNotes(float whiteTime, float blackTime)
	{
		// The loop stops at the first command later than whiteTime, so container.data must be
		// sorted by time for every command to fire when due; commands with negative times are
		// passed over.
		while (currentItem < container.data.Length && container.data[currentItem].time <= whiteTime)
		{
			if (container.data[currentItem].time >= 0)
			{
				// Odd-path sided commands are left for the black cursor; everything else,
				// including EndMusic and Special, is sent from here.
				if (System.Array.IndexOf(sided_cmds, container.data[currentItem].cmd) >= 0 && container.data[currentItem].path % 2 != 0)
				{
					currentItem++;
					continue;
				}
				SendCommand(container.data[currentItem], whiteTime);
			}
		
			currentItem++;
		}
		
		// Walks the same array independently and sends only sided commands on odd paths, so no
		// command is sent by both cursors.
		while (currentBlackItem < container.data.Length && container.data[currentBlackItem].time <= blackTime)
		{
			if (container.data[currentBlackItem].time >= 0
			    && System.Array.IndexOf(sided_cmds, container.data[currentBlackItem].cmd) >= 0)
			{
				if(container.data[currentBlackItem].path % 2 == 0)
				{
					currentBlackItem++;
					continue;
				}
				
				SendCommand(container.data[currentBlackItem], blackTime);
			}
			
			currentBlackItem++;
		}
	}
	
	// Current game GUI interface instance
	public static GameGUI gameUIInstance;

	// current used scene animation
	public Animation sceneAnimation;

	// selected combination
	private Difficulty difficulty;
}
