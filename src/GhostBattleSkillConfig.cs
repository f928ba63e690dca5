using System;

namespace BattleSystem
{
    /// <summary>
    /// 鬼仆技能配置数据
    /// </summary>
    public class GhostBattleSkillConfig : BattleSkillConfig
    {
        public String spreedEffectName;

        /// <summary>
        /// Frames from the cast to the hit, before the effects start.
        /// </summary>
        public Int32 spreadFrame;

        protected override BattleSkill NewSkill()
        {
            return new GhostBattleSkill();
        }
    }
}
