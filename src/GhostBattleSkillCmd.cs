/*
 * A battle command that carries a camp type and a reset-CD flag on top of BattleCmd's fields, and
 * writes and reads itself through a ByteBuffer.
 */
namespace BattleSystem
{
    public class GhostBattleSkillCmd : BattleCmd
    {
        private BattleDef.ECampType _campType;
        private bool _isResetCD;

        public BattleDef.ECampType CampType
        {
            get
            {
                return _campType;
            }
        }

        public bool IsResetCD
        {
            get
            {
                return _isResetCD;
            }
            set
            {
                _isResetCD = value;
            }
        }

        public GhostBattleSkillCmd() : base()
        {
        }

        public GhostBattleSkillCmd(string uid, BattleDef.ECampType campType, bool isResetCD, int frame, int round) : base(uid, frame, round)
        {
            _campType = campType;
            _isResetCD = isResetCD;
        }

        public override void BytesWrite(ByteBuffer data)
        {
            // BytesRead must mirror this order: base fields first, then the camp as one byte. The
            // reset-CD flag is not written, so a command read from bytes keeps the flag's prior
            // value, which is false after the parameterless constructor.
            base.BytesWrite(data);
            data.writeByte((int)_campType);
        }
        public override void BytesRead(ByteBuffer data)
        {
            base.BytesRead(data);
            _campType = FUtils.EnumParse<BattleDef.ECampType>(data.readUnsignedByte());
        }
    }

}
