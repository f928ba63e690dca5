/*
 * Reflects damage back onto the attacker when the configured use time fires. The value from
 * GetValue may be capped by the spreading role's max HP and is zeroed by absolute defense. It is
 * then reduced by the attacker's shields and capped to the attacker's current HP. Finally it is
 * added to the spreading role's AllHurt before being taken from the attacker.
 */
using System.Collections.Generic;

namespace BattleSystem
{
    /// <summary>
    /// 反噬Buffer。
    /// </summary>
    public class TurnBladeBuffer : Buffer
    {
        public TurnBladeBuffer(BattleSkill skill, BufferConfig config) : base(skill, config)
        {

        }

        public override void UseBuffer(BattleScene battleScene, BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker = null, BattleRole defenser = null)
        {
            base.UseBuffer(battleScene, useTimeType, battleSkill, attacker, defenser);

            if (_config.useTimeType == useTimeType && attacker != null)
            {
                TurnBladeBufferConfig config = _config as TurnBladeBufferConfig;
                List<BattleParams> paramsList = null;
                if (battleSkill != null)
                {
                    paramsList = battleSkill.ParamsList;
                }
                float value = GetValue(paramsList);
                if(config.maxRate != 0)
                {
                    // Example: MaxHP 1000 and maxRate 0.2 cap the reflected value at 200; a
                    // maxRate of 0 means no cap.
                    float maxValue = _spreadRole.MaxHP * config.maxRate;
                    if(value > maxValue)
                    {
                        value = maxValue;
                    }
                }

                if(attacker.CheckControl(BattleDef.EControlType.AbsoluteDefense))
                {
                    value = 0;
                }

                attacker.ReduceHurt(_useBufferEffect.HurtType, ref value);
                attacker.RemoveTimeOutShield();

                // Capping at current HP keeps AllHurt from counting more than the attacker can
                // lose.
                if (value > attacker.HP)
                {
                    value = attacker.HP;
                }

                if (_spreadRole != null)
                {
                    _spreadRole.AllHurt += (int)value;
                }

                attacker.DecrHP((int)value, false);
                attacker.RemoveLethargyControl();
            }
        }
    }
}
