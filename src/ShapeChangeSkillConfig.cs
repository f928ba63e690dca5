using System;

namespace BattleSystem
{
    /// <summary>
    /// 幻化点配置数据
    /// </summary>
    public class ShapeChangeSkillConfig : BattleSkillConfig
    {
        /// <summary>
        /// 释放幻彩的回合
        /// </summary>
        public Int32[] round;

        /// <summary>
        /// 构建新的技能
        /// </summary>
        protected override BattleSkill NewSkill()
        {
            // This override makes the config produce a ShapeChangeSkill instead of the base skill.
            return new ShapeChangeSkill();
        }
    }
}
