/*
 * Multiplayer front end: a singleton that turns game actions into serialized command packets and
 * raises NetwokCommandReceived for incoming commands. Each Send method builds a
 * MultiplayerCommandData and passes its ToBytes result to SendData marked reliable. Some use the
 * plain CreateCommand; others use a typed subclass carrying a level, difficulty or focus index.
 * Incoming data reaches subscribers only through OnNetworkCommand.
 */
using UnityEngine;



public class Multiplayer : MonoBehaviour {

	public static Multiplayer _instance;

	public enum NetworkMode {
		Client,
		Server
	}

	/// <summary>
	/// Commands are sent as single bytes that follow declaration order, as the trailing numbers
	/// show. Inserting or reordering members changes the wire value of every later command.
	/// </summary>
	public enum NetworkCommand : byte {
		Hearbeat,			//0
		Disconnect,			//1 
		HelloServer,		//2
		HelloClient,		//3
		ChapterSelect,		//4
		ChapterSelected,	//5
		DifficultySelected,	//6
		ChapterFocusOn,		//7
		ChapterFocusOff,	//8
		DifficultyFocusOn,	//9
		DifficultyFocusOff,	//10
		StartGame,			//11
		Special,			//12
		ScoreUpdate,		//13
		AdvantageUpdate,	//14
		DecreaseAdvantage,	//15
		IncreaseAdvantage,	//16
		ServerAttack,		//17
		ClientAttack,		//18
		NextLevel,          //19
		MainMenu,			//20
		EndGame,			//21
		Pause,				//22
		Resume,				//23
		Quit,				//24
		PlayAgain           //25
	}

	public enum MultiplayerState {
		Unavailable,
		Disconnected,
		Discovery,
		Connected
	}
	
	public delegate void NetworkCommandEventHandler(MultiplayerCommandData data);
	public delegate void StateChangedEventHandler(MultiplayerState oldStae, MultiplayerState newState);
	public event NetworkCommandEventHandler NetwokCommandReceived;

	/// <summary>
	/// Resolves the singleton lazily. It first searches the scene, then calls
	/// ProgressManager.Instance.Initialize() and searches again. Only an instance found by that
	/// second search gets Initialize() here. If neither search finds one, a UnityException is
	/// thrown.
	/// </summary>
	public static Multiplayer Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType(typeof(Multiplayer)) as Multiplayer;
				if(_instance == null) {
                    ProgressManager.Instance.Initialize();

					_instance = FindObjectOfType(typeof(Multiplayer)) as Multiplayer;
					
					if(_instance == null) {
						throw new UnityException("Error while creating multiplayer script");				
					} else {
						_instance.Initialize();
					}
				}
			}
			
			return _instance;
		}
	}

	public void OnNetworkCommand(MultiplayerCommandData data)
	{
		// With no subscribers the command is dropped.
		if(NetwokCommandReceived != null)
		{
			NetwokCommandReceived(data);
		}
	}

	public void Initialize()
	{
	}

	public void SendData(byte[] data,bool reliably=true) {
	}

	public void SendDisconnect()
	{
		SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.Disconnect).ToBytes(),true);
	}

	public void SendLevelSelected(Level Level)
	{
        // The payload carries the chosen Level, unlike the plain command senders.
        SendData(new ChapterSelectCommandData(Level).ToBytes(),true);
	}

	
	public void SendDifficultySelected(Difficulty diff)
	{
        // The payload carries the chosen Difficulty.
        SendData(new DifficultySelectCommandData(diff).ToBytes(),true);
	}

	
	public void SendBackToChapterSelectCommandData()
	{
		SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.ChapterSelect).ToBytes(),true);
	}

	public void SendStartGame()
	{
		SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.StartGame).ToBytes(),true);
	}

	public void SendDecreaseAdvantage()
	{
		SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.DecreaseAdvantage).ToBytes(),true);
	}
	
	public void SendIncreaseAdvantage()
	{
		SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.IncreaseAdvantage).ToBytes(),true);
	}

    public void SendResume()
	{
        // These senders call SendData through the static Instance rather than on this object.
        Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.Resume).ToBytes(), true);
	}

    public void SendPause()
	{
        Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.Pause).ToBytes(), true);
	}

	public void SendServerAttack()
	{
		Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.ServerAttack).ToBytes(), true);
	}
	
	public void SendClientAttack()
	{
		Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.ClientAttack).ToBytes(), true);
	}

	public void SendPlayAgain()
	{
		Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.PlayAgain).ToBytes(), true);
	}

	public void SendMainMenu()
	{
		Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.MainMenu).ToBytes(), true);
	}

	public void SendNextButton()
	{
		Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.NextLevel).ToBytes(), true);
	}

	public void SendHelloServer()
	{
		Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.HelloServer).ToBytes(), true);
	}

	public void SendHelloClient()
	{
		Instance.SendData(MultiplayerCommandData.CreateCommand(NetworkCommand.HelloClient).ToBytes(), true);
	}

	public void SendFocusOn(Level level)
	{
        // Focus commands carry the level so the other side can mirror the highlight.
        SendData(new ChapterFocusOnCommandData(level).ToBytes(), true);

	}

	public void SendFocusOff(Level level)
	{
        SendData(new ChapterFocusOffCommandData(level).ToBytes(), true);
	}

	public void SendDiffFocusOn(int diff)
	{
        // Difficulty focus is sent as an int index, not a Difficulty value.
        SendData(new DifficultyFocusOnCommandData(diff).ToBytes(), true);
	}

	public void SendDiffFocusOff(int diff)
	{
        SendData(new DifficultyFocusOffCommandData(diff).ToBytes(), true);
	}
	

}
