/*
 * Defines the records that Synchro replays: a SynchroData per frame holds player entries, and each
 * player entry holds role skill triggers. Player and role entries go through ByteBuffer with
 * BytesWrite and BytesRead. These must mirror each other field for field: uid, ghost uid, deposit
 * byte and role count byte, then each role's uid and skill-type byte.
 */
using System.Collections.Generic;

namespace BattleSystem
{
    public class SynchroData
    {
        public const int SERVER_FRAME_TO_CLIENT_FRAME = 5; //服务器逻辑帧转化为客户端逻辑帧
        private int _frame;
        public int Frame { get { return _frame; } }

        private List<SynchroPlayerData> _playerDatas = new List<SynchroPlayerData>();
        public List<SynchroPlayerData> PlayerDatas { get { return _playerDatas; } }

        public SynchroData(int frame)
        {
            _frame = frame;
        }
    }

    public class SynchroPlayerData
    {
        public enum eDeposit
        {
            None = 0,
            Deposit = 1,
            NoDeposit = 2,
        }

        private eDeposit _deposit;
        private string _uid;
        /// <summary>
        /// Defaults to empty rather than null, which Synchro's IsNullOrEmpty check treats as no
        /// ghost used.
        /// </summary>
        private string _useGhostUid = "";

        private List<SynchroRoleData> _roleDatas = new List<SynchroRoleData>();

        public string UseGhostUid { get { return _useGhostUid; } set { _useGhostUid = value; } }
        public List<SynchroRoleData> RoleDatas { get { return _roleDatas; } set { _roleDatas = value; } }
        public eDeposit Deposit { get { return _deposit; } set { _deposit = value; } }
        public string Uid { get { return _uid; } set { _uid = value; } }
                
        public void BytesWrite(ByteBuffer data)
        {
            data.writeUTF(_uid);
            data.writeUTF(_useGhostUid);
            data.writeByte((int)_deposit);
            data.writeByte(_roleDatas.Count);
            for (int i = 0; i < _roleDatas.Count; i++)
            {
                _roleDatas[i].BytesWrite(data);
            }
        }

        public void BytesRead(ByteBuffer data)
        {
            _uid = data.readUTF();
            _useGhostUid = data.readUTF();
            // The cast accepts any byte, even one that names no member. Synchro skips players
            // whose deposit value is undefined.
            _deposit = (eDeposit)data.readByte();
            int roleDataCount = data.readByte();

            // Replaces the list instead of appending to it, so reading into a reused object drops
            // its earlier roles.
            _roleDatas = new List<SynchroRoleData>();
            for (int i = 0; i < roleDataCount; i++)
            {
                SynchroRoleData roleData = new SynchroRoleData();
                roleData.BytesRead(data);
                _roleDatas.Add(roleData);
            }
        }
    }

    public class SynchroRoleData
    {
        /// <summary>
        /// AngerSkill is 0, so a role entry whose skill type was never set still triggers an anger
        /// skill.
        /// </summary>
        public enum eSkillType
        {
            AngerSkill,         //怒气技能
            ChangeShapeSkill,   //变身技能
            All,
        }

        private string _uid;
        public string Uid { get { return _uid; } set { _uid = value; } }
        private eSkillType _skillType;
        public eSkillType SkillType { get { return _skillType; } set { _skillType = value; } }

        public void BytesWrite(ByteBuffer data)
        {
            data.writeUTF(_uid);
            data.writeByte((int)_skillType);
        }

        public void BytesRead(ByteBuffer data)
        {
            _uid = data.readUTF();
            _skillType = (eSkillType)data.readByte();
        }
    }
}
