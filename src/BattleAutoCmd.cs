/*
 * A battle command that adds an auto-battle flag to the base command. Its serialization writes the
 * base uid, frame and round first and then appends the flag as one boolean.
 */
namespace BattleSystem
{
public class BattleAutoCmd : BattleCmd
{
    protected bool _auto;

    public BattleAutoCmd() : base()
    {

    }

    public BattleAutoCmd(string uid, int frame, int round, bool auto)
        : base(uid, frame, round)
    {
        _auto = auto;
    }

    public bool Auto
    {
        get { return _auto; }
        set { _auto = value; }
    }

    public override void BytesWrite(ByteBuffer data)
    {
        base.BytesWrite(data);
        data.writeBoolean(_auto);
    }

    public override void BytesRead(ByteBuffer data)
    {
        base.BytesRead(data);
        // The flag is read after the base fields, in the same order BytesWrite writes them, so the
        // stream stays aligned.
        _auto = data.readBoolean();
    }
}

}
