/*
 * Turns role stats into combat results: hit and critical rolls, a damage number and a ghost skill
 * value. IsHit and IsCritical each take one draw from the scene's shared Random. Each succeeds
 * when the draw falls below the attacker's rate minus the defender's counter-rate. AttackHurt
 * picks physical or magic stats by the effect's hurt type, gathers skill, effect and anger
 * bonuses, and hands them to GetHurt for the formula. GetGhostValue is a separate calculation over
 * a ghost skill's level and exponent, with no random draw.
 */
using System;

namespace BattleSystem
{
    public class BattleCalculate
    {
        /// <summary>
        /// 概率最大值
        /// </summary>
        public const int RANDOM_MAX = 10001;
        /// <summary>
        /// 怒气增加伤害的单位怒气值
        /// </summary>
        public const int ANGER_RATE_UNIT = 5;
        /// <summary>
        /// 怒气增加伤害的单位怒气系数
        /// </summary>
        public const float ANGER_RATE = 0.025f;
        /// <summary>
        /// 暴击系数
        /// </summary>
        public const float CRITICAL_HURT_RATE = 1.5f;
        /// <summary>
        /// 是否命中
        /// </summary>
        /// <param name="attacker"></param>
        /// <param name="defenser"></param>
        /// <returns></returns>
        public static bool IsHit(BattleScene battleScene, BattleRole attacker, BattleRole defenser)
        {
            // Rates share one scale with the draw: HitRate 9000 against DodgeRate 1000 gives 8000,
            // so a draw of 7999 hits and 8000 misses.
            int hitRate = attacker.HitRate - defenser.DodgeRate;
            // Each call consumes a value from the scene's shared generator. Adding, removing or
            // reordering rolls therefore changes every later draw in the battle, including the
            // random target picks in ChooseTarget.
            int index = battleScene.Random.randomValue(0, RANDOM_MAX);
            BattleLog.Debug("IsHit:   index:" + index + "    " + battleScene.Frame);
            if (index < hitRate)
            {
                //命中
                return true;
            }
            //没有命中
            return false;
        }
        /// <summary>
        /// 是否暴击
        /// </summary>
        /// <param name="battleScene"></param>
        /// <param name="attacker"></param>
        /// <param name="defenser"></param>
        /// <returns></returns>
        public static bool IsCritical(BattleScene battleScene, BattleRole attacker, BattleRole defenser)
        {
            // Same scheme as IsHit: CriticalRate 3000 against ResilienceRate 500 leaves 2500, so a
            // draw of 2499 is a critical and 2500 is not.
            int criticalRate = attacker.CriticalRate - defenser.ResilienceRate;
            int index = battleScene.Random.randomValue(0, RANDOM_MAX);
            BattleLog.Debug("IsCritical:   index:" + index + "    " + battleScene.Frame);
            if (index < criticalRate)
            {
                //暴击
                return true;
            }
            //没有暴击
            return false;
        }
        /// <summary>
        /// 计算攻击伤害
        /// </summary>
        /// <param name="effect"></param>
        /// <param name="attacker"></param>
        /// <param name="defenser"></param>
        /// <returns></returns>
        public static int AttackHurt(BattleScene battleScene, BattleSkill battleSkill, AttackEffect effect, BattleRole attacker, BattleRole defenser)
        {
            int hurt = 0;
            int attack = 0;
            int defense = 0;
            float attackRate = 0;
            float defenseRate = 0;
            float angerRate = 0;
            float addAttackSkillRate = 0;
            int addAttackValue = 0;
            int addHurtValue = 0;
            float addHurtRate = 0;

            // Attack and defense stay 0 for any hurt type other than physical or magic, so the
            // result then rests on the bonus terms and the minimum of 1.
            if (effect.HurtType == BattleDef.EHurtType.eHurt_Physical)
            {
                //物理
                attack = attacker.GetPhysicalAttack();
                defense = defenser.GetPhysicalDefense();
            }
            else if (effect.HurtType == BattleDef.EHurtType.eHurt_Magic)
            {
                //法术
                attack = attacker.GetMagicAttack();
                defense = defenser.GetMagicDefense();
            }
            // Only anger skills get the anger rate and the effect's flat attack and flat hurt
            // bonuses. Every skill gets its HurtRate and the effect's AddAllAttackRate below.
            if (battleSkill.Type == BattleDef.ESkillType.eAnger)
            {
                // Each ANGER_RATE_UNIT of anger by which ConsumeAnger exceeds MaxAnger adds
                // ANGER_RATE: an excess of 10 gives 10 / 5 × 0.025 = 0.05. A negative excess is
                // clamped to 0 by the Max.
                angerRate = System.Math.Max(0, (battleSkill.ConsumeAnger - attacker.MaxAnger) / ANGER_RATE_UNIT * ANGER_RATE);
                addAttackValue = effect.AddAllAttackValue;
                addHurtValue = effect.AddAllHurtValue;
            }
            addHurtRate = battleSkill.HurtRate;
            addAttackSkillRate = effect.AddAllAttackRate;

            //攻击方攻击系数
            attackRate = attacker.AttackRate;
            //防守方防御系数
            defenseRate = defenser.DefenseRate;

            hurt = GetHurt(attack, addAttackSkillRate, addAttackValue, defense, defenseRate, attackRate, angerRate, addHurtValue, addHurtRate);

            BattleLog.Debug("jisuan attacker:" + attacker.RoleName + "  " + hurt + "  " + attack + " " + addAttackSkillRate + " " + addAttackValue + " " + defense + " " + defenseRate + " " + angerRate + " " + addHurtValue + " " + addHurtRate);

            // When defense outweighs the boosted attack, the first factor in GetHurt goes
            // negative, and truncation can also give 0. The clamp turns either case into 1, so
            // every call returns at least 1.
            return Math.Max(1, hurt);
        }
        /// <summary>
        /// 伤害计算
        /// </summary>
        /// <param name="attack"></param>
        /// <param name="addAttackSkillRate"></param>
        /// <param name="addAttackValue"></param>
        /// <param name="defense"></param>
        /// <param name="defenserDefenseRate"></param>
        /// <param name="attackerAttackRate"></param>
        /// <param name="angerRate"></param>
        /// <param name="addHurtValue"></param>
        /// <param name="addHurtRate"></param>
        /// <returns></returns>
        public static int GetHurt(int attack, float addAttackSkillRate, int addAttackValue, int defense, float defenserDefenseRate, float attackerAttackRate, float angerRate, int addHurtValue, float addHurtRate)
        {
            // The damage formula is (attack × (1 + skill rate) + flat attack − defense) × (1 −
            // defense rate + attack rate) × (1 + anger) × (1 + hurt rate) + flat hurt, truncated
            // toward zero. For example, (1000 × 1.2 + 0 − 400) × 1 × 1.25 × 1 + 0 = 1000.
            return (int)((attack * (1 + addAttackSkillRate) + addAttackValue - defense) * (1 - defenserDefenseRate + attackerAttackRate) * (1 + angerRate) * (1 + addHurtRate) + addHurtValue);
        }
        /// <summary>
        /// 获得鬼兽属性值
        /// </summary>
        /// <param name="ghostBattleSkill">鬼兽战斗技能</param>
        /// <param name="baseValue">基础值</param>
        /// <param name="levelGrowth">等级每次成长增加绝对值</param>
        /// <param name="exponentGrowth">基数每次成长增加绝对值</param>
        /// <param name="exponentRates">基数增长系数</param>
        /// <param name="ghostValueType">使用位置x增长，y增长</param>
        /// <returns></returns>
        public static float GetGhostValue(GhostBattleSkill ghostBattleSkill, float baseValue, float levelGrowth, float exponentGrowth, float[] exponentRates, BattleDef.EGhostValueType ghostValueType)
        {
            float rateValue = 0f;
            int exponent = ghostBattleSkill.Exponent;
            // Type x scales a level-grown base by a rate picked by exponent, type y adds
            // exponentGrowth once per exponent step, and any other type yields 0.
            if (ghostValueType == BattleDef.EGhostValueType.x)
            {
                if (exponentRates != null && exponentRates.Length > 0)
                {
                    // Exponents past the table reuse its last entry: with rates {0, 0.1, 0.2},
                    // exponent 5 reads 0.2. A null or empty table leaves the rate at 0.
                    if (exponent > exponentRates.Length - 1)
                    {
                        exponent = exponentRates.Length - 1;
                    }
                    rateValue = exponentRates[exponent];
                }

                // Level 1 adds no growth. For example, base 100, levelGrowth 10, Level 3 and rate
                // 0.2 give (100 + 20) × 1.2 = 144.
                return (baseValue + levelGrowth * (ghostBattleSkill.Level - 1)) * (1 + rateValue);
            }
            else if (ghostValueType == BattleDef.EGhostValueType.y)
            {
                // The y value uses no table and no clamp: base 50, exponent 3 and growth 4 give
                // 62.
                return baseValue + exponent * exponentGrowth;
            }
            return 0;
        }
    }
}
