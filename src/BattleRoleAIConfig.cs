using System;

namespace BattleSystem
{
    /// <summary>
    /// 角色AI配置数据
    /// </summary>
    public class BattleRoleAIConfig : ConfigData
    {
        public String id;

        /// <summary>
        /// BattleRoleChildAIConfig ids.
        /// </summary>
        public String[] childids;
    }
}
