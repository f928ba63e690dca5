/*
 * Turns a row of the AI action table into the action it names. When battleSkillActionId is set,
 * the battle-skill action config builds the action; otherwise the summon action config does.
 */
using System;

namespace BattleSystem
{
    /// <summary>
    /// 角色AI行为配置数据: names an AIActionBattleSkillConfig or an AIActionSummonConfig.
    /// </summary>
    public class BattleRoleAIActionConfig : ConfigData
    {
        public String id;

        public String battleSkillActionId;

        public String summonActionId;

        /// <summary>
        /// 构建行为
        /// </summary>
        public IActioncs get()
        {
            if (!string.IsNullOrEmpty(battleSkillActionId))
            {
                return Config.get<AIActionBattleSkillConfig>(battleSkillActionId).get();
            }
            return Config.get<AIActionSummonConfig>(summonActionId).get();
        }
    }
}
