/*
 * Defines the server layout of one battle side for each battle mode, each as a subclass whose Init
 * reads extra fields around the base fields through the same cursor. Most modes read a team name
 * before the base fields and a ghost array after them. Plain missions read only the base fields,
 * and the multi-player variants first read an index and a team ID. Because the cursor is shared,
 * the order of reads in each override is the wire layout, and changing it would misread every
 * later field.
 */
using FFramework.Utl;

namespace BattleSystem
{
    /// <summary>
    /// 心魔战斗
    /// </summary>
    public class DevilBattleRoleContainerData : BattleRoleContainerData
    {

        private string _teamName;
        public string TeamName
        {
            get
            {
                return _teamName;
            }
        }

        /// <summary>
        /// Layout is team name, then the base fields (level, fight score, roles), then the ghost
        /// array, and index ends one past the ghost array.
        /// </summary>
        public override void Init(ErlArray array, ref int index)
        {
            _teamName = array.Value[index++].getValueString();
            base.Init(array, ref index);


            InitGhost(array.Value[index++] as ErlArray);
        }
    }

    /// <summary>
    /// 普通关卡
    /// </summary>
    public class MissionBattleRoleContainerData : BattleRoleContainerData
    {
        /// <summary>
        /// Adds nothing to the base layout, so the cursor ends right after the role list.
        /// </summary>
        public override void Init(ErlArray array, ref int index)
        {
            base.Init(array, ref index);
        }

    }

    public class MissionSelfContainerData : BattleRoleContainerData
    {
        /// <summary>
        /// Reads the base fields followed by a ghost array, with no team name in front.
        /// </summary>
        public override void Init(ErlArray array, ref int index)
        {
            base.Init(array, ref index);
            InitGhost(array.Value[index++] as ErlArray);
        }
    }


    /// <summary>
    /// 竞技场战斗
    /// </summary>
    public class ArenaBattleRoleContainerData : BattleRoleContainerData
    {
        private string _teamName;
        public string TeamName
        {
            get
            {
                return _teamName;
            }
        }

        public override void Init(ErlArray array, ref int index)
        {
            _teamName = array.Value[index++].getValueString();
            base.Init(array, ref index);


            InitGhost(array.Value[index++] as ErlArray);
        }
    }
    /// <summary>
    /// 多人战斗
    /// </summary>
    public class MultiBattleRoleContainerData : BattleRoleContainerData
    {
        /// <summary>
        /// The stored index is zero-based, so a server value of 2 gives Index 1. No ghost array
        /// follows the base fields.
        /// </summary>
        public override void Init(ErlArray array, ref int index)
        {
            this._index = (array.Value[index++] as ErlInt).Value - 1;
            this._teamID = array.Value[index++].getValueString();
            base.Init(array, ref index);
        }
    }

    public class MultiSelfContainerData : BattleRoleContainerData
    {
        /// <summary>
        /// Layout is nickname, one-based index, team ID, base fields, then ghost array.
        /// MultiBattleData places containers of this form into its three attacker slots by Index.
        /// </summary>
        public override void Init(ErlArray array, ref int index)
        {
            this._nickName = array.Value[index++].getValueString();
            this._index = (array.Value[index++] as ErlInt).Value - 1;
            this._teamID = array.Value[index++].getValueString();
            base.Init(array, ref index);
            InitGhost(array.Value[index++] as ErlArray);
        }
    }

    /// <summary>
    /// 法宝战斗角色集合数据
    /// </summary>
    public class RobTalisBattleRoleContainerData : BattleRoleContainerData
    {
        public RobTalisBattleRoleContainerData()
            : base()
        {
        }
        private string _teamName;
        public string TeamName
        {
            get
            {
                return _teamName;
            }
        }

        /// <summary>
        /// Uses the same layout as the other team-name modes: name, base fields, then ghost array.
        /// </summary>
        public override void Init(ErlArray array, ref int index)
        {
            _teamName = array.Value[index++].getValueString();
            base.Init(array, ref index);
            InitGhost(array.Value[index++] as ErlArray);

        }
    }

    /// <summary>
    /// 丝路抢镖战斗角色集合数据
    /// </summary>
    public class SilkRoadBattleRoleContainerData : BattleRoleContainerData
    {
        public SilkRoadBattleRoleContainerData()
            : base()
        {
        }

        private string _teamName;
        public string TeamName
        {
            get
            {
                return _teamName;
            }
        }

        public override void Init(ErlArray array, ref int index)
        {
            _teamName = array.Value[index++].getValueString();
            base.Init(array, ref index);
            InitGhost(array.Value[index++] as ErlArray);

        }
    }

    /// <summary>
    /// 轮回战斗角色集合数据
    /// </summary>
    public class TowerBattleRoleContainerData : BattleRoleContainerData
    {
        private string _teamName;
        public string TeamName
        {
            get
            {
                return _teamName;
            }
        }

        /// <summary>
        /// Reads team name, base fields, then ghost array. TowerBattleData reads its scene list at
        /// the cursor position this leaves.
        /// </summary>
        public override void Init(ErlArray array, ref int index)
        {
            _teamName = array.Value[index++].getValueString();
            base.Init(array, ref index);
            InitGhost(array.Value[index++] as ErlArray);

        }
    }

    /// <summary>
    /// 试练战斗角色集合数据
    /// </summary>
    public class TrialsBattleRoleContainerData : BattleRoleContainerData
    {
        private string _teamName;
        public string TeamName
        {
            get
            {
                return _teamName;
            }
        }

        public override void Init(ErlArray array, ref int index)
        {
            _teamName = array.Value[index++].getValueString();
            base.Init(array, ref index);
            InitGhost(array.Value[index++] as ErlArray);

        }
    }
}
