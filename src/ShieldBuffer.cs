/*
 * Holds a damage-absorbing pool. The pool is filled when the buffer is added and drained by
 * ReduceHurt as hits arrive. The buffer reports itself removable once the pool is used up.
 */
using System.Collections.Generic;

namespace BattleSystem
{
    /// <summary>
    /// 护盾Buffer。
    /// </summary>
    public class ShieldBuffer : Buffer
    {
        private int shieldValue = 0;

        public ShieldBuffer(BattleSkill skill, BufferConfig config): base(skill, config)
        {

        }

        public override void UseBuffer(BattleScene battleScene, BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker = null, BattleRole defenser = null)
        {
            base.UseBuffer(battleScene, useTimeType, battleSkill, attacker, defenser);

            // Without a skill, the value is computed from null parameters.
            List<BattleParams> paramsList = null;
            if (battleSkill != null)
            {
                paramsList = battleSkill.ParamsList;
            }

            // The pool is set only on the Add use time, so later use times leave the remaining
            // amount untouched.
            if(useTimeType == BattleDef.EBufferUseTimeType.Add)
            {
                shieldValue = (int)GetValue(paramsList);
            }
        }
              
        /// <summary>
        /// 减少伤害。
        /// </summary>
        /// <param name="hurtType"></param>
        /// <param name="hurt"></param>
        public void ReduceHurt(BattleDef.EHurtType hurtType,ref float hurt)
        {
            ShieldBufferConfig config = _config as ShieldBufferConfig;
            // A config hurt type of None absorbs every hurt type; otherwise only hurt of the
            // matching type is reduced.
            if (config.absorbHurtType == BattleDef.EHurtType.None || config.absorbHurtType == hurtType)
            {
                // Rate mode absorbs hurt times absorbValue, so hurt 200 at 0.3 absorbs 60.
                // Absolute mode absorbs absorbValue flat. Both are capped by the hurt and by the
                // remaining shield.
                float absorbValue = hurt * config.absorbValue;
                // Abs keeps the rate-mode amount non-negative when the hurt or the rate is
                // negative.
                absorbValue = System.Math.Abs(absorbValue);
                if (config.absorbValueType == BattleDef.EBufferValueType.Absolute)
                {
                    absorbValue = config.absorbValue;
                }
                if (absorbValue > hurt)
                {
                    absorbValue = hurt;
                }

                // Example: with a pool of 50, a hurt of 200 at rate 0.3 gives 60, which is capped
                // to 50, so the pool ends at 0 and the hurt drops to 150.
                if (absorbValue > shieldValue)
                {
                    absorbValue = shieldValue;
                }

                shieldValue -= (int)absorbValue;
                hurt -= absorbValue;
            }
        }

        public override bool CheckRemove()
        {
            // True when the base rule says so or the pool has reached zero or below.
            return base.CheckRemove() || shieldValue <= 0;
        }
    }
}
