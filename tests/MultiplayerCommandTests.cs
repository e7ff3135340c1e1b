using Xunit;

public class MultiplayerCommandTests
{
    static T RoundTrip<T>(MultiplayerCommandData command, System.Func<byte[], T> read) where T : MultiplayerCommandData
    {
        T back = read(command.ToBytes());
        Assert.Equal(command.command, back.command);
        return back;
    }

    [Fact]
    public void EveryCommandClassReadsBackItsCommandAndValue()
    {
        Assert.Equal(-123456, RoundTrip(new HeartbeatCommandData(-123456), b => new HeartbeatCommandData(b)).intValue);
        Assert.Equal(Level.Argentina, RoundTrip(new ChapterSelectCommandData(Level.Argentina), b => new ChapterSelectCommandData(b)).level);
        Assert.Equal(Level.Boss, RoundTrip(new ChapterFocusOnCommandData(Level.Boss), b => new ChapterFocusOnCommandData(b)).level);
        Assert.Equal(Level.Austria, RoundTrip(new ChapterFocusOffCommandData(Level.Austria), b => new ChapterFocusOffCommandData(b)).level);
        Assert.Equal(2, RoundTrip(new DifficultyFocusOnCommandData(2), b => new DifficultyFocusOnCommandData(b)).difficulty);
        Assert.Equal(3, RoundTrip(new DifficultyFocusOffCommandData(3), b => new DifficultyFocusOffCommandData(b)).difficulty);
        Assert.Equal(Difficulty.Hard, RoundTrip(new DifficultySelectCommandData(Difficulty.Hard), b => new DifficultySelectCommandData(b)).difficulty);
        Assert.Equal(PlayerType.Client, RoundTrip(new SpecialAttackCommandData(PlayerType.Client), b => new SpecialAttackCommandData(b)).attackMode);
        Assert.Equal(987654, RoundTrip(new ScoreUpdateCommandData(987654), b => new ScoreUpdateCommandData(b)).score);
        Assert.Equal(PlayerType.Client, RoundTrip(new AdvantageCommandData(PlayerType.Client), b => new AdvantageCommandData(b)).playerType);
    }

    [Fact]
    public void EachCommandClassSendsItsOwnCommand()
    {
        Assert.Equal(Multiplayer.NetworkCommand.DifficultySelected, new DifficultySelectCommandData(Difficulty.Easy).command);
        Assert.Equal(Multiplayer.NetworkCommand.Special, new SpecialAttackCommandData(PlayerType.Server).command);
        Assert.Equal(Multiplayer.NetworkCommand.AdvantageUpdate, new AdvantageCommandData(PlayerType.Server).command);
    }

    [Fact]
    public void AOneByteCommandReadsBack()
    {
        byte[] bytes = MultiplayerCommandData.CreateCommand(Multiplayer.NetworkCommand.PlayAgain).ToBytes();
        Assert.Single(bytes);
        Assert.Equal(Multiplayer.NetworkCommand.PlayAgain, MultiplayerCommandData.CreateCommand(bytes).command);
    }
}
