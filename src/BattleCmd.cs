/*
 * Base battle command holding a uid, frame and round. Subclasses extend its virtual byte read and
 * write by calling the base first and then appending their own fields. Read order must match write
 * order: UTF string, int, then one byte.
 */
namespace BattleSystem
{
public class BattleCmd
{
    protected int _frame;
    protected string _uid;
    protected int _round;

    public BattleCmd()
    {

    }

    public BattleCmd(string uid, int frame, int round)
    {
        _uid   = uid;
        _frame = frame;
        _round = round;
    }

    public int Frame
    {
        get { return _frame; }
        set { _frame = value; }
    }

    public int Round
    {
        get { return _round; }
        set { _round = value; }
    }

    /// <summary>
    /// There is no setter, so the uid is set only by the constructor or by BytesRead.
    /// </summary>
    public string Uid
    {
        get { return _uid; }
    }

    public virtual void BytesWrite(ByteBuffer data)
    {
        data.writeUTF(_uid);
        data.writeInt(_frame);
        // Round is written as a single byte and read back unsigned, so a read-back round lies in 0
        // to 255.
        data.writeByte(_round);
    }

    public virtual void BytesRead(ByteBuffer data)
    {
        _uid   = data.readUTF();
        _frame = data.readInt();
        _round = data.readUnsignedByte();
    }

    public override string ToString()
    {
        return BattleLog.ToString(
            base.ToString(),
            "_uid", _uid,
            "_frame", _frame,
            "_round", _round);
    }
}

}
