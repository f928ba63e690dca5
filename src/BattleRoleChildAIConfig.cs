using System;

namespace BattleSystem
{
    /// <summary>
    /// 角色子AI配置数据
    /// </summary>
    public class BattleRoleChildAIConfig : ConfigData
    {
        public String id;

        /// <summary>
        /// The group the child joins; -1 for a group of its own.
        /// </summary>
        public Int32 queue;

        public Int32 priority;

        /// <summary>
        /// BattleRoleAIConditionConfig ids, all of which must pass; an empty cell gives none.
        /// </summary>
        public String[] conditions = new String[0];

        /// <summary>
        /// BattleRoleAIActionConfig ids, run in order when the conditions pass.
        /// </summary>
        public String[] actions;

        public BattleRoleChildAI GetNewChildAI()
        {
            return new BattleRoleChildAI(this);
        }
    }
}
