/*
 * Implements a buffer that changes attack, physical defense or magic defense, and in its drain
 * mode carries an amount taken from the skill's parameters. UseBuffer only acts when the buffer is
 * applied with the Add timing. In normal mode, a negative modifier records how much it lowered the
 * target's stat into the use effect's shared BattleParams. In drain mode (isUseSuck), it reads the
 * latest nonzero drained amount from the skill's parameter list, caps it against the target's stat
 * and stores it. GetValue then returns that stored amount instead of the base value.
 */
using System;
using System.Collections.Generic;

// buff作用属性加成
namespace BattleSystem
{
    public class AttributeAdditionBuffer : Buffer
    {
        //吸收值
        private float _suckValue = 0;
        public AttributeAdditionBuffer(BattleSkill skill, BufferConfig config)
            : base(skill, config)
        {
        }
        /// <summary>
        /// 判断属性类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsAttributeType(BattleDef.EBufferAttributeType type)
        {
            return _config.attributeType == type;
        }
        /// <summary>
        /// 判断数值类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
		public bool IsValueType(BattleDef.EBufferValueType type )
		{
			return _config.valueType == type;
		}
        //buffer使用
        public override void UseBuffer(BattleScene battleScene, BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker = null, BattleRole defenser = null)
        {
            // Base handling runs for every timing, but the rest only acts on Add and on the three
            // stat types, so any other timing or attribute type does nothing more here.
            base.UseBuffer(battleScene, useTimeType, battleSkill, attacker, defenser);
            if (useTimeType == BattleDef.EBufferUseTimeType.Add)
            {
                if (_config.attributeType == BattleDef.EBufferAttributeType.Attack || _config.attributeType == BattleDef.EBufferAttributeType.PhysicalDefense || _config.attributeType == BattleDef.EBufferAttributeType.MagicDefense)
                {
                    // The config is expected to be an AttributeAdditionBufferConfig; with any
                    // other type the cast gives null and the next line throws.
                    AttributeAdditionBufferConfig attributeAdditionBufferConfig = _config as AttributeAdditionBufferConfig;
                    if (!attributeAdditionBufferConfig.isUseSuck)
                    {
                        float singleValue = GetSingleValue();
                        // Only a negative modifier records a loss; a zero or positive one leaves
                        // BattleParams untouched.
                        if (singleValue < 0)
                        {
                            if (_config.attributeType == BattleDef.EBufferAttributeType.Attack)
                            {
                                // The loss is the gap between the stat read with this buffer's Id
                                // and the plain stat, both taken as absolute values, so 80 and 100
                                // add 20 to SuckAttack. If the Id-based physical attack is 0 or
                                // less, the magic attack pair is used instead.
                                int physicalAttackIncludeBuf = _targetRole.GetPhysicalAttack(Id);
                                int physicalAttack = _targetRole.GetPhysicalAttack();
                                if (physicalAttackIncludeBuf <= 0)
                                {
                                    physicalAttackIncludeBuf = _targetRole.GetMagicAttack(Id);
                                    physicalAttack = _targetRole.GetMagicAttack();
                                }
                                _useBufferEffect.BattleParams.SuckAttack += Math.Abs(Math.Abs(physicalAttackIncludeBuf) - Math.Abs(physicalAttack));
                            }
                            else if (_config.attributeType == BattleDef.EBufferAttributeType.PhysicalDefense)
                            {
                                // Same gap rule for physical defense, with no fallback to another
                                // stat.
                                int physicalDefenseIncludeBuf = _targetRole.GetPhysicalDefense(Id);
                                int physicalDefense = _targetRole.GetPhysicalDefense();
                                _useBufferEffect.BattleParams.SuckPhysicalDefense += Math.Abs(Math.Abs(physicalDefenseIncludeBuf) - Math.Abs(physicalDefense));

                            }
                            else if (_config.attributeType == BattleDef.EBufferAttributeType.MagicDefense)
                            {
                                int magicDefenseIncludeBuf = _targetRole.GetMagicDefense(Id);
                                int magicDefense = _targetRole.GetMagicDefense();
                                _useBufferEffect.BattleParams.SuckMagicDefense += Math.Abs(Math.Abs(magicDefenseIncludeBuf) - Math.Abs(magicDefense));
                            }
                        }

                    }
                    else
                    {
                        // battleSkill must be non-null here because its ParamsList is read
                        // directly.
                        float value = GetSuckValue(battleSkill.ParamsList);
                        if (_config.attributeType == BattleDef.EBufferAttributeType.Attack)
                        {
                            // A positive maxSuckRate caps the drain at that fraction of the
                            // target's current stat; at 0 or below the raw drained amount is kept.
                            // For example, attack 200 and rate 0.1 give a cap of 20, so a drained
                            // 35 becomes 20.
                            if (attributeAdditionBufferConfig.maxSuckRate > 0)
                            {
                                int physicalAttack = _targetRole.GetPhysicalAttack();
                                // A role with no physical attack is capped against its magic
                                // attack instead.
                                if (physicalAttack <= 0)
                                {
                                    physicalAttack = _targetRole.GetMagicAttack();
                                }
                                value = Math.Min(physicalAttack * attributeAdditionBufferConfig.maxSuckRate, value);
                            }

                        }
                        else if (_config.attributeType == BattleDef.EBufferAttributeType.PhysicalDefense)
                        {
                            if (attributeAdditionBufferConfig.maxSuckRate > 0)
                            {
                                value = Math.Min(_targetRole.GetPhysicalDefense() * attributeAdditionBufferConfig.maxSuckRate, value);
                            }
                        }
                        else if (_config.attributeType == BattleDef.EBufferAttributeType.MagicDefense)
                        {
                            if (attributeAdditionBufferConfig.maxSuckRate > 0)
                            {
                                value = Math.Min(_targetRole.GetMagicDefense() * attributeAdditionBufferConfig.maxSuckRate, value);
                            }
                        }
                        _suckValue = value;
                    }
                }
            }
        }
        public override float GetValue(List<BattleParams> paramsList = null)
        {
            // Same cast precondition as in UseBuffer.
            AttributeAdditionBufferConfig attributeAdditionBufferConfig = _config as AttributeAdditionBufferConfig;
            //增加技能吸入属性
            if (attributeAdditionBufferConfig.isUseSuck)
            {
                // Drain-mode buffers ignore paramsList and return the amount stored at Add, so
                // calling this before an Add use yields 0.
                return _suckValue;
            }
            return base.GetValue(paramsList);
        }

        // 得到吸收属性
        private float GetSuckValue(List<BattleParams> paramsList)
        {
            // Scans the list from the end and returns the first nonzero drained amount for this
            // buffer's stat, which is the latest one recorded. For SuckAttack values 5, 0, 0 the
            // scan skips the two trailing zeros and returns 5. A null or empty list, or one
            // holding only zeros, returns 0.
            if (_config.attributeType == BattleDef.EBufferAttributeType.Attack)
            {
                int suckAttack = 0;
                if (paramsList != null)
                {
                    for (int i = paramsList.Count - 1; i >= 0; i--)
                    {
                        suckAttack = paramsList[i].SuckAttack;
                        if (suckAttack != 0)
                        {
                            break;
                        }
                    }
                }
                return suckAttack;
            }
            else if (_config.attributeType == BattleDef.EBufferAttributeType.PhysicalDefense)
            {
                int suckPhysicalDefense = 0;
                if (paramsList != null)
                {
                    for (int i = paramsList.Count - 1; i >= 0; i--)
                    {
                        suckPhysicalDefense = paramsList[i].SuckPhysicalDefense;
                        if (suckPhysicalDefense != 0)
                        {
                            break;
                        }
                    }
                }
                return suckPhysicalDefense;
            }
            else if (_config.attributeType == BattleDef.EBufferAttributeType.MagicDefense)
            {
                int suckMagicDefense = 0;
                if (paramsList != null)
                {
                    for (int i = paramsList.Count - 1; i >= 0; i--)
                    {
                        suckMagicDefense = paramsList[i].SuckMagicDefense;
                        if (suckMagicDefense != 0)
                        {
                            break;
                        }
                    }
                }
                return suckMagicDefense;
            }
            // Attribute types other than attack and the two defenses have no drained amount.
            return 0;
        }
    }
}
