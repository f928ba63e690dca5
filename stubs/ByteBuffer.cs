// Stand-in for the framework's byte buffer (FLib ByteBuffer): big-endian writes at the end and
// reads from a separate position, so what is written can be read back from the same instance.
using System.Collections.Generic;
using System.Text;

public class ByteBuffer
{
    List<byte> _bytes = new List<byte>();
    int _position;

    public ByteBuffer()
    {
    }

    public ByteBuffer(byte[] bytes)
    {
        _bytes.AddRange(bytes);
    }

    public void writeByte(int value)
    {
        _bytes.Add((byte)value);
    }

    public void writeBoolean(bool value)
    {
        writeByte(value ? 1 : 0);
    }

    public void writeShort(int value)
    {
        writeByte(value >> 8);
        writeByte(value);
    }

    public void writeInt(int value)
    {
        writeShort(value >> 16);
        writeShort(value);
    }

    public void writeUTF(string value)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(value ?? "");
        writeShort(bytes.Length);
        _bytes.AddRange(bytes);
    }

    public int readUnsignedByte()
    {
        return _bytes[_position++];
    }

    public int readByte()
    {
        return (sbyte)_bytes[_position++];
    }

    public bool readBoolean()
    {
        return readUnsignedByte() != 0;
    }

    public int readUnsignedShort()
    {
        return (readUnsignedByte() << 8) | readUnsignedByte();
    }

    public int readInt()
    {
        return (readUnsignedShort() << 16) | readUnsignedShort();
    }

    public string readUTF()
    {
        int length = readUnsignedShort();
        string value = Encoding.UTF8.GetString(_bytes.GetRange(_position, length).ToArray());
        _position += length;
        return value;
    }
}
