// Stand-in for the framework's server message terms (FLib Erl*): a message is a tree of arrays,
// integers, longs, strings and byte arrays.
using System.Linq;

public abstract class ErlType
{
    public abstract string getValueString();
}

public class ErlArray : ErlType
{
    public ErlType[] Value;

    public ErlArray(params ErlType[] value)
    {
        Value = value;
    }

    public override string getValueString()
    {
        return "[" + string.Join(",", Value.Select(v => v == null ? "null" : v.getValueString())) + "]";
    }
}

public class ErlInt : ErlType
{
    public int Value;

    public ErlInt(int value)
    {
        Value = value;
    }

    public override string getValueString()
    {
        return Value.ToString();
    }
}

public class ErlLong : ErlType
{
    public long Value;

    public ErlLong(long value)
    {
        Value = value;
    }

    public override string getValueString()
    {
        return Value.ToString();
    }
}

public class ErlString : ErlType
{
    public string Value;

    public ErlString(string value)
    {
        Value = value;
    }

    public override string getValueString()
    {
        return Value;
    }
}

public class ErlByteArray : ErlType
{
    public ByteBuffer Value;

    public ErlByteArray(ByteBuffer value)
    {
        Value = value;
    }

    public override string getValueString()
    {
        return "<<bytes>>";
    }
}
