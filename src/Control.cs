/*
 * Models a crowd-control effect as a Buffer whose config is read as a ControlConfig. ControlType
 * reports the configured control kind. CheckControl says whether this control affects its target
 * for a given kind.
 */
using System;

namespace BattleSystem
{
    /// <summary>
    /// 逻辑控制
    /// </summary>
    public class Control : Buffer
    {
        /// <summary>
        /// 获得控制类型
        /// </summary>
        public BattleDef.EControlType ControlType
        {
            get {
                // _config must be a ControlConfig. With `as`, any other type gives null, and
                // reading controlType then throws.
                ControlConfig controlConfig = _config as ControlConfig;
                return controlConfig.controlType;
            }
        }

        /// <summary>
        /// 新建控制逻辑
        /// </summary>
        public Control(BattleSkill skill, BufferConfig config)
            : base(skill, config)
        {
        }

        /// <summary>
        /// 检测控制类型
        /// </summary>
        public bool CheckControl(BattleDef.EControlType controlType)
        {
            ControlConfig controlConfig = _config as ControlConfig;
            if (controlConfig.controlType == controlType)
            {
                // Immunity is only checked after the kind matches. So a matching control on an
                // immune target returns false, the same as a mismatch.
                if (_targetRole.CheckImmune(this))
                {
                    return false;
                }
                return true;
            }
            return false;
        }


    }
}
