/*
 * Encodes the commands exchanged between players as byte arrays. Byte 0 is the NetworkCommand
 * value, followed by each subclass's payload: one byte for a level or difficulty, or four
 * BitConverter bytes for the heartbeat int. A sender builds a command from values and calls
 * ToBytes. A receiver passes the bytes to a byte-array constructor, which fills the fields through
 * ReadFromBytes.
 */
using UnityEngine;
using System;

public class MultiplayerCommandData {

	public Multiplayer.NetworkCommand command;
	protected MultiplayerCommandData(Multiplayer.NetworkCommand cmd)
	{
		this.command = cmd;
	}
	
	/// <summary>
	/// ReadFromBytes is virtual, so from a subclass this runs the override and fills its fields
	/// before the subclass constructor body runs, which is why those bodies are empty.
	/// </summary>
	protected MultiplayerCommandData(byte[] data)
	{
		this.ReadFromBytes(data);
	}
	
	public static MultiplayerCommandData CreateCommand(Multiplayer.NetworkCommand cmd)
	{
		return new MultiplayerCommandData(cmd);
	}
	
	/// <summary>
	/// Builds only the base type and reads only byte 0; getting the payload needs the matching
	/// subclass constructor.
	/// </summary>
	public static MultiplayerCommandData CreateCommand(byte[] data)
	{
		return new MultiplayerCommandData(data);
	}

	public virtual void ReadFromBytes(byte[] data)
	{
		// Throws IndexOutOfRangeException on an empty array; the byte is cast without a check, so
		// a value with no named command still goes through.
		this.command = (Multiplayer.NetworkCommand)data[0];
	}
	
	public virtual byte[] ToBytes()
	{
		byte[] data = new byte[1];
		data[0] = (byte)this.command;
		return data;
	}
}

public class HeartbeatCommandData : MultiplayerCommandData {

	public int intValue;


	public HeartbeatCommandData( int intValue) :  base(Multiplayer.NetworkCommand.Hearbeat)
	{
		this.intValue = intValue;
	}
	
	public HeartbeatCommandData(byte[] data) : base(data)
	{
	}


	public override byte[] ToBytes()
	{
		// Five bytes: the command, then intValue in BitConverter's machine byte order, so both
		// ends must share endianness.
		byte[] data = new byte[5];
		byte[] b = BitConverter.GetBytes(intValue);
		data[0] = (byte)Multiplayer.NetworkCommand.Hearbeat;
		data[1] = b[0];
		data[2] = b[1];
		data[3] = b[2];
		data[4] = b[3];
		return data;
	}
	
	public override void ReadFromBytes(byte[] data)
	{
		base.ReadFromBytes(data);
		this.intValue = BitConverter.ToInt32(data,1);
	}

}

public class ChapterSelectCommandData : MultiplayerCommandData {

	public Level level;
	
	
	public ChapterSelectCommandData(Level lvl) :  base( Multiplayer.NetworkCommand.ChapterSelected)
	{
		this.level = lvl;
	}
	
	public ChapterSelectCommandData(byte[] data) : base(data)
	{
	}
	
	
	public override byte[] ToBytes()
	{
		byte[] data = new byte[2];
		data[0] = (byte)Multiplayer.NetworkCommand.ChapterSelected;
		// Sent as one byte, so enum values above 255 wrap; the same holds for every one-byte
		// payload below.
		data[1] = (byte)this.level;

		return data;
	}
	
	public override void ReadFromBytes(byte[] data)
	{
		base.ReadFromBytes(data);
		this.level = (Level)data[1];
	}
}


	public class ChapterFocusOnCommandData : MultiplayerCommandData {
		
		public Level level;


		public ChapterFocusOnCommandData(Level lvl) :  base( Multiplayer.NetworkCommand.ChapterFocusOn)
		{
			this.level = lvl;
		}


		public ChapterFocusOnCommandData(byte[] data) : base(data)
		{
		}


		public override byte[] ToBytes()
		{
			byte[] data = new byte[2];
			data[0] = (byte)this.command;
			data[1] = (byte)this.level;
			return data;
		}


		public override void ReadFromBytes(byte[] data)
		{
			base.ReadFromBytes(data);
			this.level = (Level)data[1];
		}
	}


	public class ChapterFocusOffCommandData : MultiplayerCommandData {
		
		public Level level;
		
		
		public ChapterFocusOffCommandData(Level lvl) :  base( Multiplayer.NetworkCommand.ChapterFocusOff)
		{
			this.level = lvl;
		}

		
		public ChapterFocusOffCommandData(byte[] data) : base(data)
		{
		}
		
		
		public override byte[] ToBytes()
		{
			byte[] data = new byte[2];
			data[0] = (byte)this.command;
			data[1] = (byte)this.level;
			return data;
		}


		public override void ReadFromBytes(byte[] data)
		{
			base.ReadFromBytes(data);
			this.level = (Level)data[1];
		}
	}

	public class DifficultyFocusOnCommandData : MultiplayerCommandData {
		
		public int difficulty;


		public DifficultyFocusOnCommandData(int diff) :  base( Multiplayer.NetworkCommand.DifficultyFocusOn)
		{
			this.difficulty = diff;
		}


		public DifficultyFocusOnCommandData(byte[] data) : base(data)
		{
		}


		public override byte[] ToBytes()
		{
			byte[] data = new byte[2];
			data[0] = (byte)this.command;
			// An int cast to byte keeps its low eight bits: 300 is sent as 44 and -1 as 255, and
			// ReadFromBytes gives back only 0 to 255.
			data[1] = (byte)this.difficulty;
			return data;
		}


		public override void ReadFromBytes(byte[] data)
		{
			base.ReadFromBytes(data);
			this.difficulty = data[1];
		}
	}
