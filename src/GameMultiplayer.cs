/*
 * Forwards network commands to the game screen. Awake publishes the component as Instance.
 * Initialize must then run once Multiplayer.Instance exists, to subscribe OnCommand to
 * NetwokCommandReceived, and OnDestroy removes that subscription. OnCommand calls one GameGUI
 * method per command, or both the server and client methods for advantage changes.
 */
using UnityEngine;

// Hands each command received from the other player to GameGUI's handler for it.
public class GameMultiplayer : MonoBehaviour
{
    public static GameMultiplayer Instance { get; private set; }

    /// <summary>
    /// Null until Initialize runs; OnDestroy relies on that to skip unsubscribing when Initialize
    /// never ran.
    /// </summary>
    Multiplayer multiplayer;

    void Awake()
    {
        Instance = this;
    }

    public void Initialize()
    {
        multiplayer = Multiplayer.Instance;
        // A second call to Initialize adds the handler again, so each command would then be
        // handled twice.
        multiplayer.NetwokCommandReceived += OnCommand;
    }

    void OnDestroy()
    {
        if (multiplayer != null)
            multiplayer.NetwokCommandReceived -= OnCommand;
    }

    void OnCommand(MultiplayerCommandData data)
    {
        // Fetched per command, so GameGUI.Instance must be set before the first command arrives;
        // command values with no case below are ignored.
        GameGUI gui = GameGUI.Instance;
        switch (data.command)
        {
            case Multiplayer.NetworkCommand.Pause:
                gui.OnNetworkPause();
                break;
            case Multiplayer.NetworkCommand.Resume:
                gui.OnNetworkResume();
                break;
            case Multiplayer.NetworkCommand.PlayAgain:
                gui.NetworkPlayAgain();
                break;
            case Multiplayer.NetworkCommand.MainMenu:
                gui.NetworkMainMenu();
                break;
            case Multiplayer.NetworkCommand.NextLevel:
                gui.NetworkNextLevel();
                break;
            case Multiplayer.NetworkCommand.Disconnect:
                gui.OnDisconnected();
                break;
            case Multiplayer.NetworkCommand.ServerAttack:
                gui.ServerAttack();
                break;
            case Multiplayer.NetworkCommand.ClientAttack:
                gui.ClientAttack();
                break;
            // Like GameGUI.IncreaseAdvantage, both sides' changes: nothing says which side we are.
            case Multiplayer.NetworkCommand.IncreaseAdvantage:
                gui.IncreaseNetworkServerAdvantage();
                gui.IncreaseNetworkClientAdvantage();
                break;
            case Multiplayer.NetworkCommand.DecreaseAdvantage:
                gui.DecreaseNetworkServerAdvantage();
                gui.DecreaseNetworkClientAdvantage();
                break;
        }
    }
}
