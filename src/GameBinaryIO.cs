using System.IO;

// The binary reader and writer of the save file.
public class GameBinaryReader : BinaryReader
{
    public GameBinaryReader(Stream input) : base(input) { }
}

public class GameBinaryWriter : BinaryWriter
{
    public GameBinaryWriter(Stream output) : base(output) { }
}
