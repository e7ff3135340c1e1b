/*
 * Adds more commands on the same layout as MultiplayerCommandData: byte 0 holds the command, then
 * a one-byte difficulty, Difficulty value or PlayerType, or a four-byte score. Each byte-array
 * constructor relies on the base calling the overridden ReadFromBytes, so arrays shorter than the
 * layout throw while being read.
 */
using System;

public class DifficultyFocusOffCommandData : MultiplayerCommandData
{
	public int difficulty;
	public DifficultyFocusOffCommandData(int diff)
		: base(Multiplayer.NetworkCommand.DifficultyFocusOff)
	{
		difficulty = diff;
	}
	public DifficultyFocusOffCommandData(byte[] data)
		: base(data)
	{
	}
	
	public override byte[] ToBytes()
	{
		// Builds the two bytes directly from the current command field and the difficulty's low
		// eight bits.
		return new byte[] {(byte)command, (byte)difficulty};
	}
	
	public override void ReadFromBytes (byte[] data)
	{
		base.ReadFromBytes (data);
		difficulty = data[1];
	}
}

public class DifficultySelectCommandData : MultiplayerCommandData
{
	public Difficulty difficulty;
	public DifficultySelectCommandData(Difficulty diff)
		: base(Multiplayer.NetworkCommand.DifficultySelected)
	{
		difficulty = diff;
	}
	public DifficultySelectCommandData(byte[] data)
		: base(data)
	{
	}
	
	public override byte[] ToBytes()
	{
		return new byte[] {(byte)command, (byte)difficulty};
	}
	
	public override void ReadFromBytes (byte[] data)
	{
		base.ReadFromBytes (data);
		difficulty = (Difficulty)data[1];
	}
}

public class SpecialAttackCommandData : MultiplayerCommandData
{
	/// <summary>
	/// Sent as one byte and cast back on receipt without a range check.
	/// </summary>
	public PlayerType attackMode;
	public SpecialAttackCommandData(PlayerType attackMode)
		: base(Multiplayer.NetworkCommand.Special)
	{
		this.attackMode = attackMode;
	}
	public SpecialAttackCommandData(byte[] data)
		: base(data)
	{
	}
	
	public override byte[] ToBytes()
	{
		return new byte[] {(byte)command, (byte)attackMode};
	}
	
	public override void ReadFromBytes (byte[] data)
	{
		base.ReadFromBytes (data);
		attackMode = (PlayerType)data[1];
	}
}

public class ScoreUpdateCommandData : MultiplayerCommandData
{
	public int score;
	public ScoreUpdateCommandData(int score)
		: base(Multiplayer.NetworkCommand.ScoreUpdate)
	{
		this.score = score;
	}
	public ScoreUpdateCommandData(byte[] data)
		: base(data)
	{
	}
	
	public override byte[] ToBytes()
	{
		// GetBytes returns four bytes in machine order; for example, 1000 on a little-endian
		// machine becomes E8 03 00 00 after the command byte.
		var arr = BitConverter.GetBytes (score);
		return new byte[] {(byte)command, arr[0], arr[1], arr[2], arr[3]};
	}
	
	public override void ReadFromBytes (byte[] data)
	{
		base.ReadFromBytes (data);
		// Needs at least five bytes; ToInt32 reads data[1] to data[4] in the receiver's byte
		// order.
		score = BitConverter.ToInt32 (data, 1);
	}
}

public class AdvantageCommandData : MultiplayerCommandData
{
	public PlayerType playerType;
	public AdvantageCommandData(PlayerType attackMode)
		: base(Multiplayer.NetworkCommand.AdvantageUpdate)
	{
		// The constructor's attackMode argument becomes playerType, the one payload byte.
		playerType = attackMode;
	}
	public AdvantageCommandData(byte[] data)
		: base(data)
	{
	}
	
	public override byte[] ToBytes()
	{
		return new byte[] {(byte)command, (byte)playerType};
	}
	
	public override void ReadFromBytes (byte[] data)
	{
		base.ReadFromBytes (data);
		playerType = (PlayerType)data[1];
	}
}
