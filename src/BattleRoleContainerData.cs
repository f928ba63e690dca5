/*
 * Holds one side's battle roles parsed from a server ErlArray. Init reads the user level, the
 * total fight score and a role list from a shared cursor. It places each role into a seven-slot
 * array by its position index and also keeps the roles in parse order in a separate list.
 * Subclasses read their own fields before and after these base fields through the same cursor, so
 * every override must keep that read order. After a fight, UpdateRoleData copies state back into
 * the stored roles by matching Uid.
 */
using System.Collections.Generic;
using FFramework.Utl;
using System;
namespace BattleSystem
{
    /// <summary>
    /// 战斗角色集合数据
    /// </summary>
    public class BattleRoleContainerData
    {
        /// <summary>
        /// Size of the position-indexed role array, so a role's PostionIndex must fall in 0..6.
        /// </summary>
        public const int LENGTH = 7; //角色集合长度

        public const int FIGHT_LENGTH = 6; //实力参战角色长度

        BattleRoleData[] _roleDatas;

        protected string _teamID;


        protected int _index;
        protected string _nickName;

        List<BattleRoleData> _initRoleDatas;

        int _fightSource;

        GhostData[] _ghostDatas;

        /// <summary>
        /// Reads three consecutive elements starting at index and leaves index just past the role
        /// list, so callers continue parsing from there. Non-array entries in the role list are
        /// skipped. If two roles share a position, the slot array keeps the later one, while both
        /// stay in the parse-order list.
        /// </summary>
        public virtual void Init(ErlArray array, ref int index)
        {
            // Read before the roles are built because each role is given this level.
            this.userLevel = (array.Value[index++] as ErlInt).Value;
            _fightSource = (array.Value[index++] as ErlInt).Value;
            _roleDatas = new BattleRoleData[LENGTH];
            ErlArray roleArray = array.Value[index++] as ErlArray;

            BattleRoleData data = null;
            _initRoleDatas = new List<BattleRoleData>();
            for (int i = 0; i < roleArray.Value.Length; i++)
            {
                if (roleArray.Value[i] is ErlArray)
                {
                    data = new BattleRoleData();
                    data.Init(roleArray.Value[i] as ErlArray);
                    data.UserLevel = userLevel;                   
                    _roleDatas[data.PostionIndex] = data;
                    _initRoleDatas.Add(data);
                }
            }
        }

        int userLevel;
        public void Test(BattleRoleData[] datas, GhostData[] ghostDatas = null)
        {
            _roleDatas = datas;
            _ghostDatas = ghostDatas;
        }

        /// <summary>
        /// Keeps each ghost at its source position, and a non-array entry leaves that slot null.
        /// Each entry supplies one string and three ints, and the slot number is passed along as
        /// well.
        /// </summary>
        protected void InitGhost(ErlArray array)
        {
            ErlArray temp = null;
            _ghostDatas = new GhostData[array.Value.Length];
            for (int i = 0; i < _ghostDatas.Length; i++)
            {
                if (array.Value[i] is ErlArray)
                {
                    temp = array.Value[i] as ErlArray;
                    _ghostDatas[i] = new GhostData(temp.Value[0].getValueString(), (temp.Value[1] as ErlInt).Value, (temp.Value[2] as ErlInt).Value, (temp.Value[3] as ErlInt).Value, i);
                }
            }
        }

        public void SetRoleDatas(BattleRoleData[] _datas)
        {
            this._roleDatas = _datas;
        }

        /// <summary>
        /// 战斗角色数据数组
        /// </summary>
        public BattleRoleData[] RoleDatas
        {
            get
            {
                return _roleDatas;
            }
        }

        public List<BattleRoleData> InitRoleDatas
        {
            get
            {
                return _initRoleDatas;
            }
        }

        /// <summary>
        /// 总实力
        /// </summary>
        public int FightSource
        {
            get
            {
                return _fightSource;
            }
        }

        /// <summary>
        /// 鬼仆数据
        /// </summary>
        public GhostData[] GhostDatas
        {
            get
            {
                return _ghostDatas;
            }
        }

        /// <summary>
        /// 在多人战斗中用到，为了判断本次战斗是否包含当前玩家的数据
        /// </summary>
        public string TeamID
        {
            get
            {
                return _teamID;
            }
        }

        /// <summary>
        /// 在多人战斗中用到，index为该container战斗数据在cross_prebattle中的位置，为了找到当前玩家的战斗数据所在的位置，及鬼仆数据
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// 玩家昵称，在多人战斗中用到
        /// </summary>
        public string NickName
        {
            get
            {
                return _nickName;
            }
        }

        /// <summary>
        /// For each fighting role, updates the first stored role with the same Uid. Fighting roles
        /// with no match are ignored, and empty stored slots are skipped.
        /// </summary>
        public void UpdateRoleData(BattleRole[] battleRoles)
        {
            for (int i = 0; i < battleRoles.Length; i++)
            {
                for (int j = 0; j < _roleDatas.Length; j++)
                {
                    if (_roleDatas[j] != null && _roleDatas[j].Uid == battleRoles[i].Uid)
                    {
                        _roleDatas[j].UpdateData(battleRoles[i]);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same Uid matching as the overload above, but the source is another container,
        /// and its empty slots are skipped.
        /// </summary>
        public void UpdateRoleData(BattleRoleContainerData battleData)
        {
            for (int i = 0; i < battleData.RoleDatas.Length; i++)
            {
                if (battleData.RoleDatas[i] != null)
                {
                    for (int j = 0; j < _roleDatas.Length; j++)
                    {
                        if (_roleDatas[j] != null && _roleDatas[j].Uid == battleData.RoleDatas[i].Uid)
                        {
                            _roleDatas[j].UpdateData(battleData.RoleDatas[i]);
                            break;
                        }
                    }
                }
            }
        }



    }
}
