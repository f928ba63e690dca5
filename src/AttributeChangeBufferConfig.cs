using System;

namespace BattleSystem
{
    /// <summary>
    /// 属性改变buffer: heal, damage or rage change.
    /// </summary>
    public class AttributeChangeBufferConfig : BufferConfig
    {
        public BattleDef.EBufferAttributeChangeType attributeChangeType;

        /// <summary>
        /// Keeps the value taken when the buffer was added.
        /// </summary>
        public Boolean isUseFirstValue;

        /// <summary>
        /// Also acts when added.
        /// </summary>
        public Boolean isAddChange;

        public override Buffer NewBuffer(BattleSkill skill)
        {
            return new AttributeChangeBuffer(skill, this);
        }
    }
}
