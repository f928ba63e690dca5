/*
 * Buffer config with no extra fields whose NewBuffer creates a RemoveBufferBuffer bound to the
 * given skill.
 */
using System;

namespace BattleSystem
{
    /// <summary>
    /// 移除buffer的buffer
    /// </summary>
    public class RemoveBufferBufferConfig : BufferConfig
    {

        /// <summary>
        /// 新建buffer
        /// </summary>
        public override Buffer NewBuffer(BattleSkill skill)
        {
            return new RemoveBufferBuffer(skill, this);
        }
    }
}
