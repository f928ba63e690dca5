/*
 * Picks the roles a skill acts on from two six-slot camp arrays, following the rules held in a
 * ChooseTargetConfig set by Init. Slots 0-2 form one row and 3-5 the other, and slot i pairs with
 * slot i±3 as its column partner. Choose first lets Charm and WarCry controls override a normal
 * skill's targets. It then dispatches on the configured camp and selection type to helpers for
 * single front or back picks, columns, rows, crosses, random picks, dead roles and attribute
 * ranking. Several helpers take draws from the scene's shared Random, so the order of selections
 * is part of the battle's random sequence. Most helpers return null when nothing qualifies.
 */
using System;
using System.Collections.Generic;

namespace BattleSystem
{
    public class ChooseTarget
    {
        //选目标时，最小号放置顺序
        static int[][] ORDER_LIST = new int[][]
        {
            new int[] {0, 1, 2, 3, 4, 5},
            new int[] {1, 0, 2, 4, 3, 5},
            new int[] {2, 1, 0, 5, 4, 3},
            new int[] {3, 4, 5, 0, 1, 2},
            new int[] {4, 3, 5, 1, 0, 2},
            new int[] {5, 4, 3, 2, 1, 0}
        };

        /// <summary>
        /// 方向
        /// </summary>
        public enum EDirection
        {
            eDirection_Front = 0,
            eDirection_Back = 1
        }
        /// <summary>
        /// 中间位置
        /// </summary>
        public const int MIDLLE_INDEX = 3;
        /// <summary>
        /// 目标配置
        /// </summary>
        protected ChooseTargetConfig _config;

        /// <summary>
        /// Must run before Choose, because every selection property reads _config on each access
        /// and throws while it is unset.
        /// </summary>
        public void Init(ChooseTargetConfig config)
        {
            _config = config;
        }
        /// <summary>
        /// 选择目标
        /// </summary>
        /// <param name="battleScene">战斗场景</param>
        /// <param name="battleSkill">战斗技能</param>
        /// <param name="self">本方</param>
        /// <param name="selfRoles">我方目标阵营角色列表</param>
        /// <param name="enemyRoles">敌方目标阵营角色列表</param>
        /// <returns></returns>
        public BattleRole[] Choose(BattleScene battleScene, BattleSkill battleSkill, BattleRole self,  BattleRole[] selfRoles, BattleRole[] enemyRoles)
        {
            // Controls only redirect normal skills. With a null skill or any other skill type, the
            // configured rules below apply even to a charmed or war-cried role.
            if (battleSkill != null && battleSkill.Type == BattleDef.ESkillType.eNormal)
            {
                // A charmed role attacks its own camp: ChooseAOE with nums 1 takes one random
                // living ally. If that ally is the role itself, the attack has no target.
                if (self.CheckControl(BattleDef.EControlType.Charm))
                {
                    BattleRole[] battleRoles = ChooseAOE(battleScene, selfRoles, 1);
                    if (battleRoles != null && battleRoles.Length > 0 && battleRoles[0] != null && self == battleRoles[0])
                    {
                        return null;
                    }
                    return battleRoles;
                }
                else if (self.CheckControl(BattleDef.EControlType.WarCry))
                {
                    // Under WarCry the role is forced onto the war cry's SpreadRole while that
                    // role lives. Once it is dead, the attack has no target rather than falling
                    // back to the configured rule.
                    Control warCry = self.GetWarCry();
                    if (!warCry.SpreadRole.IsDead())
                    {
                        BattleRole role = warCry.SpreadRole;
                        return new BattleRole[] { role };
                    }
                    return null;
                }
            }

            // Self-targeting wins over every ChooseType.
            if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_Self)
            {
                //选择自己
                return new BattleRole[] { self };
            }
            // Most branches below read selfRoles for MyCamp and enemyRoles for any other camp
            // type. Row, Aoe and Dead test the camp types themselves.
            if (ChooseType == BattleDef.EChooseType.eChoose_Single_Front)
            {
                //选择单个前排目标
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                // Prefers the slot facing self's position and falls back along ORDER_LIST, so a
                // single-front pick can land on a back role once the front row is empty.
                BattleRole target = ChooseSingleFront(self, roles);
                if (target == null)
                {
                    return null;
                }
                return new BattleRole[] { target };
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Single_Back)
            {
                //选择单个后排目标
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                // Mirror of the front case: starts from the back slot facing self and moves to the
                // front row only when the back row has no living role.
                BattleRole target = ChooseSingleBack(self, roles);
                if (target == null)
                {
                    return null;
                }
                return new BattleRole[] { target };
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Target_Column)
            {
                //选择纵列
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                // The column is anchored on the nearest living front target. ChooseTargetColumn
                // then adds that target's partner in the other row.
                BattleRole target = ChooseSingleFront(self, roles);
                // A null anchor, meaning no living role in the camp, yields null.
                return ChooseTargetColumn(target, roles);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Target_Row)
            {
                //选择横列下的目标
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_EnemyCamp)
                {
                    // Against enemies the row is the one holding the nearest front target, which
                    // is the back row once the front is cleared. With any other camp type it is
                    // the row self stands in, read from selfRoles.
                    BattleRole target = ChooseSingleFront(self, enemyRoles);
                    return ChooseTargetRow(target, enemyRoles);
                }
                else
                {
                    return ChooseTargetRow(self, selfRoles);
                }
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Row_Front)
            {
                //选择横列前一排
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                BattleRole target = ChooseSingleFront(self, roles);
                // Hits every living role in the nearest front target's row; for example, a target
                // at slot 1 gives the living roles among slots 0-2.
                return ChooseTargetRow(target, roles);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Row_Back)
            {
                //选择横列后一排
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                BattleRole target = ChooseSingleBack(self, roles);
                // The anchor comes from the back-first search, so this hits the back row unless it
                // is empty, in which case the front target's row is used.
                return ChooseTargetRow(target, roles);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Cross)
            {
                //选择十字
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                BattleRole target = ChooseSingleFront(self, roles);
                // The cross is the anchor's column followed by its row neighbours, with the anchor
                // first; ChooseCross sets that order.
                BattleRole[] cross = ChooseCross(target, roles);

                BattleLog.Info("Choose_Cross self", self, "targets", BattleLog.ToString(cross));

                return cross;
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Aoe)
            {
                //选择aoe
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    // With TargetNums 0 every living role of the camp is hit, in random order, and
                    // a positive TargetNums caps the count. Camp types other than MyCamp and
                    // EnemyCamp fall through to the null at the end.
                    return ChooseAOE(battleScene, selfRoles);
                }
                else if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_EnemyCamp)
                {
                    return ChooseAOE(battleScene, enemyRoles);
                }
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Target_Random)
            {
                //随机选人
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                // The random pick is built around the nearest front target. A camp with no living
                // role returns null before any random draw is taken.
                BattleRole target = ChooseSingleFront(self, roles);
                if (target == null)
                {
                    return null;
                }
                return ChooseTargetRandom(battleScene, target, roles);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_HP_Highest)
            {
                //气血最高
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                // Attribute picks rank the whole camp, so position plays no part. Only the anger
                // variants below pass excludeSelf, so a role never picks itself by anger.
                return ChooseAttributeTargets(self, roles, SortHighHP);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_HP_Lowest)
            {
                //气血最低
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortLowHP);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Dead)
            {
                // Dead-role picks exist only for MyCamp and EnemyCamp; any other camp type reaches
                // the final null.
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    //随机复活己方
                    return ChooseRandomDead(battleScene, selfRoles);
                }
                else if(ChooseTargetType == BattleDef.EChooseTargetType.eChoose_EnemyCamp)
                {
                    //随机复活敌方
                    return ChooseRandomDead(battleScene, enemyRoles);
                }
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Anger_Highest)
            {
                //怒气最高
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortHighAnger, true);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Anger_Lowest)
            {
                //怒气最低
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortLowAnger, true);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Attack_Lowest)
            {
                //攻击最低
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortLowAttack);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_Attack_Highest)
            {
                //攻击最高
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortHighAttack);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_PhysicalDefense_Lowest)
            {
                //物理防御最低
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortLowPhysicalDefense);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_PhysicalDefense_Highest)
            {
                //物理防御最高
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortHighPhysicalDefense);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_MagicDefense_Lowest)
            {
                //法术防御最低
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortLowMagicDefense);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_MagicDefense_Highest)
            {
                //法术防御最高
                BattleRole[] roles = null;
                if (ChooseTargetType == BattleDef.EChooseTargetType.eChoose_MyCamp)
                {
                    roles = selfRoles;
                }
                else
                {
                    roles = enemyRoles;
                }
                return ChooseAttributeTargets(self, roles, SortHighMagicDefense);
            }
            else if (ChooseType == BattleDef.EChooseType.eChoose_PreTargets)
            {
                // Reuses the targets stored on another entry of the skill's ParamsList, chosen by
                // preTargetsIndex, and can narrow them with preTargetChooseType. A null skill
                // falls through to null.
                if (battleSkill != null)
                {
                    //前置技能参数目标
                    BattleRole[] battleRoles = battleSkill.ParamsList[_config.preTargetsIndex].Targets;
                    // A null stored list is returned as is. For any preTargetChooseType not tested
                    // below, the stored array itself is returned unfiltered, so the caller
                    // receives the same array the skill params hold.
                    if (battleRoles == null)
                    {
                        return battleRoles;
                    }
                    if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_HP_Highest)
                    {
                        //气血最高
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortHighHP);
                        
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_HP_Lowest)
                    {
                        //气血最低
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortLowHP);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_Anger_Highest)
                    {
                        //怒气最高
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortHighAnger, true);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_Anger_Lowest)
                    {
                        //怒气最低
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortLowAnger, true);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_Attack_Highest)
                    {
                        //攻击最高
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortHighAttack);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_Attack_Lowest)
                    {
                        //攻击最低
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortLowAttack);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_PhysicalDefense_Highest)
                    {
                        //物理防御最高
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortHighPhysicalDefense);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_PhysicalDefense_Lowest)
                    {
                        //物理防御最低
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortLowPhysicalDefense);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_MagicDefense_Highest)
                    {
                        //法术防御最高
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortHighMagicDefense);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_MagicDefense_Lowest)
                    {
                        //法术防御最低
                        battleRoles = ChooseAttributeTargets(self, battleRoles, SortLowMagicDefense);
                    }
                    else if (_config.preTargetChooseType == BattleDef.EChooseType.eChoose_Aoe)
                    {
                        // This AOE also uses TargetNums, so it can take a random subset of the
                        // stored targets, and it drops any that are dead by now.
                        battleRoles = ChooseAOE(battleScene, battleRoles);
                    }
                    return battleRoles;
                }
            }

            // Reached by ChooseType values with no branch, camp types the Aoe and Dead branches do
            // not handle, and a PreTargets selection without a skill.
            return null;
        }
        /// <summary>
        /// 选择单个前排目标
        /// </summary>
        /// <param name="self"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole ChooseSingleFront(BattleRole self, BattleRole[] targetRoles)
        {
            return ChooseSingle(self, targetRoles, EDirection.eDirection_Front);
        }
        /// <summary>
        /// 选择单个后排目标
        /// </summary>
        /// <param name="self"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole ChooseSingleBack(BattleRole self, BattleRole[] targetRoles)
        {
            return ChooseSingle(self, targetRoles, EDirection.eDirection_Back);
        }
        /// <summary>
        /// 选择单个目标
        /// </summary>
        /// <param name="self"></param>
        /// <param name="targetRoles"></param>
        /// <param name="eDirection"></param>
        /// <returns></returns>
        private BattleRole ChooseSingle(BattleRole self, BattleRole[] targetRoles, EDirection eDirection)
        {
            // Maps self's slot onto the wanted row: with Front, slot 4 becomes 1, and with Back,
            // slot 1 becomes 4. Slots already in the wanted row keep their number. self.Index must
            // be 0-5 because it indexes ORDER_LIST.
            int index = self.Index;
            switch(eDirection)
            {
                case EDirection.eDirection_Front:
                    //前排目标
                    if(index >= MIDLLE_INDEX)
                    {
                        //后排，选择前排多个位置与后排的对应
                        index -= MIDLLE_INDEX;
                    }
                    break;
                case EDirection.eDirection_Back:
                    //后排目标
                    if (index < MIDLLE_INDEX)
                    {
                        //前排，选择后排多个位置与前排的对应
                        index += MIDLLE_INDEX;
                    }
                    break;
            }
            // ORDER_LIST gives the search order for each start slot: the start slot, then its row
            // neighbours nearest first, then the other row in the same pattern. From slot 1 the
            // order is 1, 0, 2, 4, 3, 5, and the first non-null living role on it is returned.
            int[] orders = ORDER_LIST[index];
            for (int i = 0; i < orders.Length; i++)
            {
                if(targetRoles[orders[i]] != null && !targetRoles[orders[i]].IsDead())
                {
                    return targetRoles[orders[i]];
                }
            }
            // Null only when all six slots are empty or dead.
            return null;
        }
        /// <summary>
        /// 选择纵列目标
        /// </summary>
        /// <param name="target"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole[] ChooseTargetColumn(BattleRole target, BattleRole[] targetRoles)
        {
            if (target == null)
            {
                return null;
            }
            int targetIndex = target.Index;
            // Swaps rows: slot 1 pairs with 4, and slot 5 pairs with 2.
            targetIndex = targetIndex < MIDLLE_INDEX ? (targetIndex + MIDLLE_INDEX) : (targetIndex - MIDLLE_INDEX);
            BattleRole partner = targetRoles[targetIndex];
            if (partner != null && !partner.IsDead())
            {
                return new BattleRole[] { target, partner };
            }
            // The target is always first and is not checked for life here. Every caller's target
            // comes from ChooseSingle, which only returns living roles.
            return new BattleRole[] { target };
        }
        /// <summary>
        /// 选择横列
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        private BattleRole[] ChooseTargetRow(BattleRole target, BattleRole[] targetRoles)
        {
            if (target == null)
            {
                return null;
            }
            // Integer division gives the row: slot 4 is row 1, covering slots 3 to 5. The result
            // lists living roles in slot order and can be empty, but it is null only for a null
            // target.
            int row = target.Index / 3;
            int start = row * 3;
            int end = (row + 1) * 3;
            List<BattleRole> list = new List<BattleRole>();
            for (int i = start; i < end; i ++)
            {
                if(targetRoles[i] != null && !targetRoles[i].IsDead())
                {
                    list.Add(targetRoles[i]);
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// 选择十字
        /// </summary>
        /// <param name="target"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole[] ChooseCross(BattleRole target, BattleRole[] targetRoles)
        {
            // Both helpers return null only for a null target, so they are either both null or
            // both set.
            BattleRole[] columns = ChooseTargetColumn(target, targetRoles);
            BattleRole[] closeRows = ChooseTargetCloseRow(target, targetRoles);

            if (columns != null)
            {
                if (closeRows != null)
                {
                    List<BattleRole> crosses = new List<BattleRole>();
                    for (int i = 0; i < columns.Length; i++)
                    {
                        crosses.Add(columns[i]);
                    }
                    // The close row ends with the target, which the column already starts with, so
                    // it is skipped here to avoid listing it twice. A target at slot 1 with all
                    // alive gives column {1, 4} and close row {2, 0, 1}, and together {1, 4, 2,
                    // 0}.
                    for (int i = 0; i < closeRows.Length; i++)
                    {
                        if (closeRows[i] != target)
                        {
                            //target需要被放入到前面部分
                            crosses.Add(closeRows[i]);
                        }
                    }
                    return crosses.ToArray();
                }
                else
                {
                    return columns;
                }
            }
            else
            {
                if (closeRows == null)
                {
                    return null;
                }
                else
                {
                    return closeRows;
                }
            }
        }
        /// <summary>
        /// 选择AOE
        /// </summary>
        /// <param name="battleScene"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole[] ChooseAOE(BattleScene battleScene, BattleRole[] targetRoles, int nums = 0)
        {
            if (targetRoles == null)
            {
                return targetRoles;
            }
            List<BattleRole> selectTargetList = new List<BattleRole>(targetRoles);
            List<BattleRole> chooseTargetList = new List<BattleRole>();
            // The count resolves in order: the nums argument, then TargetNums, then the whole
            // array when both are 0.
            if (nums == 0)
            {
                nums = TargetNums;
            }
            if(nums == 0)
            {
                nums = targetRoles.Length;
            }
            int index = 0;
            int count = 0;
            BattleRole target = null;
            // Each pass draws one index from the shrinking copy and removes that entry, so the
            // loop visits every slot once in random order. It takes a draw even for empty or dead
            // slots, until nums living roles are found.
            for (int i = selectTargetList.Count - 1; i >= 0; i--)
            {
                index = battleScene.Random.randomValue(0, selectTargetList.Count);
                BattleLog.Debug("ChooseAOE:   index:" + index + "    " + battleScene.Frame);
                target = selectTargetList[index];
                selectTargetList.Remove(target);
                if (target != null && !target.IsDead())
                {
                    count ++;
                    chooseTargetList.Add(target);
                    if(count >= nums)
                    {
                        break;
                    }
                }
            }

            // Null rather than an empty array when no living role exists.
            if(chooseTargetList.Count == 0)
            {
                return null;
            }
            return chooseTargetList.ToArray();
        }
        /// <summary>
        /// 选择随机目标
        /// </summary>
        /// <param name="battleScene"></param>
        /// <param name="target"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole[] ChooseTargetRandom(BattleScene battleScene, BattleRole target, BattleRole[] targetRoles)
        {
            // The anchor always comes first and is not counted toward TargetNums, so a positive
            // TargetNums returns up to TargetNums + 1 roles. With TargetNums 0 the check runs
            // after the first add, so one neighbour is still taken.
            List<BattleRole> list = new List<BattleRole>();
            list.Add(target);
            BattleRole[] columns = ChooseTargetColumn(target, targetRoles);
            // Candidates are the column partner and the row neighbours, and both helper results
            // contain the anchor, hence the two Remove calls. An anchor at slot 1 with slots 0, 2
            // and 4 alive gives candidates {4, 2, 0}.
            List<BattleRole> selectTargetList = new List<BattleRole>(columns);
            selectTargetList.Remove(target);
            BattleRole[] rows = ChooseTargetCloseRow(target, targetRoles);
            selectTargetList.AddRange(rows);
            selectTargetList.Remove(target);
            int index = 0;
            int count = 0;
            BattleRole randomTarget = null;
            for (int i = selectTargetList.Count - 1; i >= 0; i--)
            {
                index = battleScene.Random.randomValue(0, selectTargetList.Count);
                BattleLog.Debug("ChooseTargetRandom:   index:" + index + "    " + battleScene.Frame);
                randomTarget = selectTargetList[index];
                selectTargetList.RemoveAt(index);
                // Candidates already passed the helpers' null and life checks, so every draw
                // yields a role until the cap is reached.
                if (randomTarget != null)
                {
                    count++;
                    list.Add(randomTarget);
                    if(count >= TargetNums)
                    {
                        break;
                    }
                }
            }
            return list.ToArray();
        }
        /// <summary>
        /// 选择临横
        /// </summary>
        /// <param name="target"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole[] ChooseTargetCloseRow(BattleRole target, BattleRole[] targetRoles)
        {
            if (target == null)
            {
                return null;
            }
            List<BattleRole> list = new List<BattleRole>();
            int targetIndex = target.Index;
            
            //后方
            int index = targetIndex + 1;
            // A neighbour counts only if it is in the same row. Slot 2 + 1 = 3 lies in row 1, so
            // slot 2 has no right neighbour, and for slot 5 the index 6 fails this test before the
            // array is read.
            if (index / 3 == targetIndex / 3)
            {
                if (targetRoles[index] != null && !targetRoles[index].IsDead())
                {
                    list.Add(targetRoles[index]);
                }
            }

            //前方
            index = targetIndex - 1;
            // The index >= 0 test is needed because C# integer division truncates toward zero. For
            // slot 0, -1 / 3 is 0, the same row number, so without the test slot -1 would be read.
            if (index >= 0 && index / 3 == targetIndex / 3 && targetRoles[index] != null && !targetRoles[index].IsDead())
            {
                list.Add(targetRoles[index]);
            }
            // The target is added last and unchecked, so the result is never empty: slot 1 with
            // both neighbours alive gives {2, 0, 1}.
            list.Add(target);
            return list.ToArray();
        }
        /// <summary>
        /// 随机复活
        /// </summary>
        /// <param name="battleScene"></param>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole[] ChooseRandomDead(BattleScene battleScene, BattleRole[] targetRoles)
        {
            // Same random walk as ChooseAOE, but it keeps non-null dead roles and removes by
            // position. It takes no nums override, and a null array throws when copied.
            List<BattleRole> selectTargetList = new List<BattleRole>(targetRoles);
            List<BattleRole> chooseTargetList = new List<BattleRole>();
            // TargetNums 0 means every dead role of the camp, in random order.
            int nums = TargetNums;
            if (nums == 0)
            {
                nums = targetRoles.Length;
            }
            int index = 0;
            int count = 0;
            BattleRole target = null;
            for (int i = selectTargetList.Count - 1; i >= 0; i--)
            {
                index = battleScene.Random.randomValue(0, selectTargetList.Count);
                BattleLog.Debug("ChooseRandomDead:   index:" + index + "    " + battleScene.Frame);
                target = selectTargetList[index];
                selectTargetList.RemoveAt(index);
                if (target != null && target.IsDead())
                {
                    count++;
                    chooseTargetList.Add(target);
                    if (count >= nums)
                    {
                        break;
                    }
                }
            }

            if (chooseTargetList.Count == 0)
            {
                return null;
            }
            return chooseTargetList.ToArray();
        }
        /// <summary>
        /// 按属性排序下的选择
        /// </summary>
        /// <param name="targetRoles"></param>
        /// <returns></returns>
        private BattleRole[] ChooseAttributeTargets(BattleRole self, BattleRole[] targetRoles, Func<BattleRole, BattleRole, bool> func, bool excludeSelf = false)
        {
            // TargetNums 0 keeps every living role after ranking.
            int nums = TargetNums;
            if (nums == 0)
            {
                nums = targetRoles.Length;
            }
            List<BattleRole> sortList = new List<BattleRole>(targetRoles);
            if (excludeSelf)
            {
                // Drops self from the ranking so an anger pick cannot land on the caster; when
                // self is not in the list this does nothing.
                sortList.Remove(self);
            }
            // Sorts the copy with the given comparator, so the caller's array keeps its order.
            FUtils.BubbleSort(sortList, func);
            List<BattleRole> chooseTargetList = new List<BattleRole>();
            int count = 0;
            // Takes the first nums non-null living roles in ranked order. Dead roles are skipped
            // here but still take part in the sort.
            for (int i = 0; i < sortList.Count; i++)
            {
                if (sortList[i] != null && !sortList[i].IsDead())
                {
                    chooseTargetList.Add(sortList[i]);
                    count++;
                    if (count == nums)
                    {
                        break;
                    }
                }
            }

            // Null when no living role remains.
            if (chooseTargetList.Count == 0)
            {
                return null;
            }
            return chooseTargetList.ToArray();
        }
        /// <summary>
        /// 按照怒气高排序算法
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool SortHighAnger(BattleRole a, BattleRole b)
        {
            // Each comparator returns true when a is null, and false when only b is null. The High
            // variants then return false only when a's value is strictly greater, so ties return
            // true.
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            if (a.GetAnger() > b.GetAnger())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 按照怒气低排序算法
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool SortLowAnger(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            // The Low variants invert the test: true only when a's anger is strictly greater, and
            // false on ties.
            if (a.GetAnger() > b.GetAnger())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 按照气血高排序算法
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool SortHighHP(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }

            // Ranks by current share of max HP, not absolute HP, so 300 of 1000 (0.3) counts as
            // higher than 500 of 2000 (0.25).
            float rateA = a.HP * 1.0f / a.MaxHP;
            float rateB = b.HP * 1.0f / b.MaxHP;

            if (rateA > rateB)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 按照气血低排序算法
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        private bool SortLowHP(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }

            float rateA = a.HP * 1.0f / a.MaxHP;
            float rateB = b.HP * 1.0f / b.MaxHP;

            // True only when a's HP ratio is strictly greater, and false on ties.
            if (rateA > rateB)
            {
                return true;
            }
            return false;
        }
        private bool SortHighAttack(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            // A role with no positive physical attack is compared by magic attack: physical 0 and
            // magic 800 counts as 800, so both kinds of attacker are ranked on one scale.
            int attackA = a.GetPhysicalAttack();
            if (attackA <= 0)
            {
                attackA = a.GetMagicAttack();
            }

            int attackB = b.GetPhysicalAttack();
            if (attackB <= 0)
            {
                attackB = b.GetMagicAttack();
            }

            if (attackA > attackB)
            {
                return false;
            }
            return true;
        }
        private bool SortLowAttack(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            int attackA = a.GetPhysicalAttack();
            if (attackA <= 0)
            {
                attackA = a.GetMagicAttack();
            }
            int attackB = b.GetPhysicalAttack();
            if (attackB <= 0)
            {
                attackB = b.GetMagicAttack();
            }
            // Same attack fallback as SortHighAttack, with the Low result: true only when a's
            // attack is strictly greater.
            if (attackA > attackB)
            {
                return true;
            }
            return false;
        }
        private bool SortHighPhysicalDefense(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            // False only when a's physical defense is strictly higher, and ties return true.
            if (a.GetPhysicalDefense() > b.GetPhysicalDefense())
            {
                return false;
            }
            return true;
        }
        private bool SortLowPhysicalDefense(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            // True only when a's physical defense is strictly higher, and false on ties.
            if (a.GetPhysicalDefense() > b.GetPhysicalDefense())
            {
                return true;
            }
            return false;
        }
        private bool SortHighMagicDefense(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            // False only when a's magic defense is strictly higher, and ties return true.
            if (a.GetMagicDefense() > b.GetMagicDefense())
            {
                return false;
            }
            return true;
        }
        private bool SortLowMagicDefense(BattleRole a, BattleRole b)
        {
            if (a == null || b == null)
            {
                if (a == null)
                {
                    return true;
                }
                return false;
            }
            // True only when a's magic defense is strictly higher, and false on ties.
            if (a.GetMagicDefense() > b.GetMagicDefense())
            {
                return true;
            }
            return false;
        }

        //目标数量
        protected int TargetNums
        {
            get
            {
                // The pickers treat 0 as no cap and use the whole array length instead.
                return _config.targetNums;
            }
        }
        /// <summary>
        /// 选择目标阵营类型
        /// </summary>
        protected BattleDef.EChooseTargetType ChooseTargetType
        {
            get
            {
                // Decides which of the two role arrays a branch in Choose reads.
                return _config.chooseTargetType;
            }
        }
        /// <summary>
        /// 选择目标类型
        /// </summary>
        protected BattleDef.EChooseType ChooseType
        {
            get
            {
                // Selects the branch Choose takes.
                return _config.chooseType;
            }
        }
    }
}
