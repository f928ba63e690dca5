using System;

namespace BattleSystem
{
    /// <summary>
    /// 属性加成buffer
    /// </summary>
    public class AttributeAdditionBufferConfig : BufferConfig
    {
        /// <summary>
        /// Grants what an earlier buffer of the skill took, instead of its own value.
        /// </summary>
        public Boolean isUseSuck;

        /// <summary>
        /// Caps the sucked amount at this share of the target's stat; 0 for no cap.
        /// </summary>
        public float maxSuckRate;

        public override Buffer NewBuffer(BattleSkill skill)
        {
            return new AttributeAdditionBuffer(skill, this);
        }
    }
}
