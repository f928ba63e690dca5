using System;

namespace BattleSystem
{
    /// <summary>
    /// 免疫buffer
    /// </summary>
    public class ImmuneBufferConfig : BufferConfig
    {
        /// <summary>
        /// An empty cell leaves the list empty: immune to none.
        /// </summary>
        public BattleDef.EBufferAttributeChangeType[] immuneAttributeChangeTypes = new BattleDef.EBufferAttributeChangeType[0];

        public BattleDef.EControlType[] immuneControlTypes = new BattleDef.EControlType[0];

        public override Buffer NewBuffer(BattleSkill skill)
        {
            return new ImmuneBuffer(skill, this);
        }
    }
}
