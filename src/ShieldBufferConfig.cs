using System;

namespace BattleSystem
{
    /// <summary>
    /// 护盾buffer
    /// </summary>
    public class ShieldBufferConfig : BufferConfig
    {
        /// <summary>
        /// 吸收的值
        /// </summary>
        public BattleDef.EBufferValueType absorbValueType;

        /// <summary>
        /// 吸收值（数值或比率）
        /// </summary>
        public float absorbValue;

        /// <summary>
        /// 伤害类型
        /// </summary>
        public BattleDef.EHurtType absorbHurtType;

        /// <summary>
        /// 新建buffer
        /// </summary>
        public override Buffer NewBuffer(BattleSkill skill)
        {
            // Each call creates a new ShieldBuffer bound to the casting skill and to this config's
            // absorb settings.
            return new ShieldBuffer(skill, this);
        }
    }
}
