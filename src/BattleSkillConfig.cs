using System;

namespace BattleSystem
{
    /// <summary>
    /// 技能配置数据
    /// </summary>
    public class BattleSkillConfig : ConfigData
    {
        public String id;

        public String name;

        public BattleDef.ESkillType type;

        /// <summary>
        /// Effect ids, found in the effect tables (EffectConfig.GetEffectConfig).
        /// </summary>
        public Int32[] effectIds;

        /// <summary>
        /// Frame on which each effect starts, counted from the start of the skill.
        /// </summary>
        public Int32[] effectDelayFrames;

        /// <summary>
        /// Rage the caster gains on its first hit.
        /// </summary>
        public Int32 selfAddAnger;

        /// <summary>
        /// Rage each target that is hit gains.
        /// </summary>
        public Int32 targetAddAnger;

        public float hurtRate;

        public String cameraAnimation;

        public String skillNameSound;

        /// <summary>
        /// 构建新的技能
        /// </summary>
        public BattleSkill NewBattleSkill(int level, int cultivationLevel, int awakeLevel)
        {
            NormalEffect[] effects = new NormalEffect[effectIds.Length];
            for (int i = 0; i < effects.Length; i++)
            {
                effects[i] = EffectConfig.GetEffectConfig(effectIds[i].ToString()).GetEffect(level, cultivationLevel, awakeLevel);
            }
            BattleSkill skill = NewSkill();
            skill.Init(this, level, cultivationLevel, awakeLevel, type, effects, selfAddAnger, targetAddAnger);
            return skill;
        }

        protected virtual BattleSkill NewSkill()
        {
            return new BattleSkill();
        }
    }
}
