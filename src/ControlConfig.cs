/*
 * Control buffer config: adds the control type and builds a Control buffer from it.
 */
using System;

namespace BattleSystem
{
    /// <summary>
    /// 控制buffer
    /// </summary>
    public class ControlConfig : BufferConfig
    {
        public BattleDef.EControlType controlType;

        public override Buffer NewBuffer(BattleSkill skill)
        {
            return new Control(skill, this);
        }
    }
}
