using System;

namespace BattleSystem
{
    /// <summary>
    /// 回合控制buffer
    /// </summary>
    public class TurnControlBufferConfig : BufferConfig
    {
        /// <summary>
        /// 行动ID
        /// </summary>
        public Int32 controlId;

        /// <summary>
        /// 成功概率
        /// </summary>
        public Int32 successProb;

        /// <summary>
        /// 新建buffer
        /// </summary>
        public override Buffer NewBuffer(BattleSkill skill)
        {
            // Each call returns a new TurnControlBuffer for the given skill, built from this
            // config.
            return new TurnControlBuffer(skill, this);
        }

    }


    /// <summary>
    /// 战法促进Buff
    /// </summary>
    public class TurnBladeBufferConfig : BufferConfig
    {
        /// <summary>
        /// 最大值百分比
        /// </summary>
        public float maxRate;

        /// <summary>
        /// 新建buffer
        /// </summary>
        public override Buffer NewBuffer(BattleSkill skill)
        {
            // Each call returns a new TurnBladeBuffer for the given skill, built from this config.
            return new TurnBladeBuffer(skill, this);
        }
    }
}
