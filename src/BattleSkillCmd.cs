/*
 * A skill command carrying an anger value, a decrease-anger flag and an auto flag. Only the anger
 * value is appended to the base serialization, as a short. The two flags are not part of the byte
 * stream, so they keep their constructed or default values.
 */
namespace BattleSystem
{
public class BattleSkillCmd : BattleCmd
{
    private int _anger;             // 基础怒气值
    private bool _isDecrAnger;      // 是否减少怒气
    /// <summary>
    /// This flag is separate from BattleAutoCmd's, because this class derives directly from
    /// BattleCmd.
    /// </summary>
    private bool _auto;             // 是否自动战斗

    public BattleSkillCmd() : base()
    {

    }

    public BattleSkillCmd(string uid, int frame, int round, int anger, bool isDecrAnger, bool auto)
        : base(uid, frame, round)
    {
        _anger = anger;
        _isDecrAnger = isDecrAnger;
        _auto = auto;
    }

    public int Anger
    {
        get { return _anger; }
    }

    public bool IsDecrAnger
    {
        get { return _isDecrAnger; }
        set { _isDecrAnger = value; }
    }

    public bool Auto
    {
        get { return _auto; }
    }

    public override void BytesWrite(ByteBuffer data)
    {
        base.BytesWrite(data);
        data.writeShort(_anger);
    }

    public override void BytesRead(ByteBuffer data)
    {
        base.BytesRead(data);
        // Anger is read as an unsigned short, so a read-back value is never negative and lies in 0
        // to 65535.
        _anger = data.readUnsignedShort();
    }
}

}
