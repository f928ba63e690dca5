using System;

namespace BattleSystem
{
    /// <summary>
    /// 角色AI条件配置数据
    /// </summary>
    public class BattleRoleAIConditionConfig : ConfigData
    {
        public String id;

        public BattleDef.eConditionType type;

        /// <summary>
        /// ChooseTargetConfig id of the roles measured.
        /// </summary>
        public String chooseTargetIDA;

        /// <summary>
        /// ChooseTargetConfig id of the roles a relative value is taken from.
        /// </summary>
        public String chooseTargetIDB;

        /// <summary>
        /// An eCompareType number.
        /// </summary>
        public Int32 compareType;

        /// <summary>
        /// An eValueType number: absolute, or relative (a percentage).
        /// </summary>
        public Int32 valueType;

        public Int32 value;

        /// <summary>
        /// What the condition type needs besides: attribute types ("a#b"), or "true"/"false".
        /// </summary>
        public String addValue;

        /// <summary>
        /// 构建条件
        /// </summary>
        public Condition get()
        {
            switch (type)
            {
                case BattleDef.eConditionType.HasBuffer:
                    return new HasBufferCondition(this);
                case BattleDef.eConditionType.RoleCount:
                    return new RoleCountCondition(this);
                case BattleDef.eConditionType.RountCount:
                    return new RountCountCondition(this);
                default:
                    return new AttributeCondition(this);
            }
        }
    }
}
