/*
 * Checks that each multiplayer command class survives encoding with ToBytes and decoding through
 * its byte-array constructor. The RoundTrip helper asserts that the command code is right both
 * before and after decoding. It then returns the decoded object, so each assertion can compare
 * that class's own payload field. A second test covers a command with no payload, which encodes to
 * one byte and is rebuilt through the CreateCommand factory.
 */
using Xunit;
using Cmd = Multiplayer.NetworkCommand;

public class MultiplayerCommandTests
{
    // The command encodes to bytes that read back as the same command; the read-back value follows.
    static T RoundTrip<T>(Cmd expected, MultiplayerCommandData command, System.Func<byte[], T> read) where T : MultiplayerCommandData
    {
        T back = read(command.ToBytes());
        // Checking the command on the original object catches a class that sets the wrong code.
        // The decoded check alone would not catch it if the wrong code also read back unchanged.
        Assert.Equal(expected, command.command);
        Assert.Equal(expected, back.command);
        return back;
    }

    [Fact]
    public void EveryCommandClassReadsBackItsCommandAndValue()
    {
        // A negative value checks that the sign of an int payload survives encoding.
        Assert.Equal(-123456, RoundTrip(Cmd.Hearbeat, new HeartbeatCommandData(-123456), b => new HeartbeatCommandData(b)).intValue);
        Assert.Equal(Level.Argentina, RoundTrip(Cmd.ChapterSelected, new ChapterSelectCommandData(Level.Argentina), b => new ChapterSelectCommandData(b)).level);
        Assert.Equal(Level.Boss, RoundTrip(Cmd.ChapterFocusOn, new ChapterFocusOnCommandData(Level.Boss), b => new ChapterFocusOnCommandData(b)).level);
        Assert.Equal(Level.Austria, RoundTrip(Cmd.ChapterFocusOff, new ChapterFocusOffCommandData(Level.Austria), b => new ChapterFocusOffCommandData(b)).level);
        Assert.Equal(2, RoundTrip(Cmd.DifficultyFocusOn, new DifficultyFocusOnCommandData(2), b => new DifficultyFocusOnCommandData(b)).difficulty);
        Assert.Equal(3, RoundTrip(Cmd.DifficultyFocusOff, new DifficultyFocusOffCommandData(3), b => new DifficultyFocusOffCommandData(b)).difficulty);
        Assert.Equal(Difficulty.Hard, RoundTrip(Cmd.DifficultySelected, new DifficultySelectCommandData(Difficulty.Hard), b => new DifficultySelectCommandData(b)).difficulty);
        Assert.Equal(PlayerType.Client, RoundTrip(Cmd.Special, new SpecialAttackCommandData(PlayerType.Client), b => new SpecialAttackCommandData(b)).attackMode);
        Assert.Equal(987654, RoundTrip(Cmd.ScoreUpdate, new ScoreUpdateCommandData(987654), b => new ScoreUpdateCommandData(b)).score);
        Assert.Equal(PlayerType.Client, RoundTrip(Cmd.AdvantageUpdate, new AdvantageCommandData(PlayerType.Client), b => new AdvantageCommandData(b)).playerType);
    }

    [Fact]
    public void AOneByteCommandReadsBack()
    {
        byte[] bytes = MultiplayerCommandData.CreateCommand(Cmd.PlayAgain).ToBytes();
        // The array must hold exactly one byte, so nothing is written for a command without
        // payload.
        Assert.Single(bytes);
        Assert.Equal(Cmd.PlayAgain, MultiplayerCommandData.CreateCommand(bytes).command);
    }
}
