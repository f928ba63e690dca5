/*
 * Holds one battle-result condition and tests it against BattleData. The meaning of num depends on
 * type. Check returns false as soon as the limit for that type is broken, and true otherwise.
 * Types without a branch, none and ghostSkill, always pass.
 */
using System.Collections.Generic;

namespace BattleSystem
{
    /// <summary>
    /// 战斗结果条件
    /// </summary>
    public class ResultConditionConfig : ConfigData
    {
        public enum EType
        {
            none,

            /// <summary>
            /// 死亡人数
            /// </summary>
            dead,

            /// <summary>
            /// 剩余生命(百分比值)
            /// </summary>
            life,

            /// <summary>
            /// 回合数
            /// </summary>
            round,

            /// <summary>
            /// 怒气技能
            /// </summary>
            angerSkill,

            /// <summary>
            /// 幽灵技能
            /// </summary>
            ghostSkill,
        }

        /// <summary>
        /// id
        /// </summary>
        public string id;

        /// <summary>
        /// 类型
        /// </summary>
        public EType type;

        /// <summary>
        /// 数字(百分比为小数)
        /// </summary>
        public float num;

        /// <summary>
        /// 最大结果
        /// </summary>
        public int resultNum;

        /// <summary>
        /// 检测战斗结果条件
        /// </summary>
        public bool Check(BattleData data)
        {
            if (type == EType.dead)
            {
                // The condition holds while deaths stay at or below num. For example, num 2 with 3
                // dead returns false.
                if (data.GetDeadNum() > num)
                {
                    return false;
                }
            }
            else if (type == EType.round)
            {
                // The condition fails once the total round count exceeds num.
                if (data.AllRound > num)
                {
                    return false;
                }
            }
            else if(type == EType.life)
            {
                // Adds up MaxHP over the attacker's initial roles, and current Hp for the same
                // roles matched by Uid. A role that is no longer in RoleDatas adds nothing to
                // hpAll.
                BattleRoleData[] roleDatas = data.GetAttackerContainerData().RoleDatas;
                var initRoleDatas = data.GetAttackerContainerData().InitRoleDatas;
                float initHpAll = 0;
                float hpAll = 0;
                for (int i = 0, max = initRoleDatas.Count; i < max; ++i)
                {
                    if (initRoleDatas[i] != null)
                    {
                        initHpAll += initRoleDatas[i].MaxHP;
                        for (int j = 0, max2 = roleDatas.Length; j < max2; ++j )
                        {
                            if(roleDatas[j] != null && roleDatas[j].Uid == initRoleDatas[i].Uid)
                            {
                                hpAll += roleDatas[j].Hp;
                                break;
                            }
                        }
                    }
                }
                // Example: initial max HP of 1000 and 1000, with one role at 600 and the other
                // gone, gives 600/2000 = 0.3, which fails when num is 0.5. If initHpAll is 0, the
                // ratio is NaN and this comparison is false, so the condition passes.
                if (hpAll / initHpAll < num)
                {
                    return false;
                }
            }
            else if (type == EType.angerSkill)
            {
                var useSkills = data.GetUseAngerSkillList();
                List<BattleSkillCmd> cmds = null;
                for (int i = 0, max = useSkills.Count; i < max; ++i )
                {
                    cmds = useSkills[i];
                    for(int j = 0, max2 = cmds.Count; j < max2; ++j )
                    {
                        // Any anger-skill command used in round num or earlier fails the
                        // condition. Anger skills therefore count only after round num.
                        if (cmds[j].Round <= num)
                        {
                            return false;
                        }
                    }
                }
            }
            // Reached when no branch found its limit broken.
            return true;
        }
    }
}
