/*
 * Defines the skill action kinds and an AI action built from its configuration. The constructor
 * casts the config's integer type to a kind, Init stores the acting role, and Action branches on
 * that kind.
 */
using System;

namespace BattleSystem
{

    // 技能行为类型
    public enum SkillActionType
    {
        /// <summary>
        /// Member order fixes the integer mapping, so config type 0 is None and 1 is
        /// UseNormalSkill, up to 4 for SetAngerSkill; any other integer still casts but matches no
        /// named case.
        /// </summary>
        None,
        UseNormalSkill,
        SetNormalSkill,
        UseAngerSkill,
        SetAngerSkill
    }

    public class AISkillAction : IActioncs
    {
        AIActionBattleSkillConfig _config;
        BattleRole _role;
        SkillActionType _skillActionType;

        public AISkillAction(AIActionBattleSkillConfig config)
        {
            _config = config;
            _skillActionType = (SkillActionType)config.type;
        }

        public void Init(BattleScene scene, BattleRole role)
        {
            _role = role;
        }

        public void Action()
        {
            switch (_skillActionType)
            {
                case SkillActionType.None:
                    break;
                case SkillActionType.UseNormalSkill:
                    break;
                case SkillActionType.SetNormalSkill:
                    break;
                case SkillActionType.UseAngerSkill:
                    break;
                case SkillActionType.SetAngerSkill:
                    break;
                default:
                    break;
            }
        }
    }
}
