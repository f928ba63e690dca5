/*
 * Applies a buffer's HP or anger change to its target role, either when the buffer is added (if
 * isAddChange is set) or at the use timing given in its config. A negative HP change is treated as
 * damage. It passes through damage reduction and shield cleanup, is clamped to the remaining HP,
 * is added to the damage statistics, and triggers the target's BeHit buffers. It is then recorded
 * as drained blood in the shared BattleParams, and a negative anger change is recorded as drained
 * anger in the same way.
 */
using System;
using System.Collections.Generic;

namespace BattleSystem
{
	public class AttributeChangeBuffer : Buffer
	{
        //首次数值
        float _firstValue = 0;
        //属性改变类型
        public BattleDef.EBufferAttributeChangeType AttributeChangeType
        {
            get 
            {
                AttributeChangeBufferConfig config = _config as AttributeChangeBufferConfig;
                return config.attributeChangeType; 
            }
        }

        public AttributeChangeBuffer(BattleSkill skill, BufferConfig config)
			: base(skill, config)
		{
		}
        // 添加BattleParams属性
        private void AddBattleParamsValue(AttributeChangeBufferConfig config,BattleDef.EBufferAttributeType attributeType, BattleDef.EBufferUseTimeType useTimeType, float value)
        {
            // Records only during an Add use of a buffer whose configured timing is also Add and
            // whose round is 0; any other use leaves BattleParams unchanged. The value is
            // truncated to int before its absolute value is taken, so -37.6 adds 37.
            if (useTimeType == BattleDef.EBufferUseTimeType.Add)
            {
                if (useTimeType == config.useTimeType && config.round == 0)
                {
                    if (_config.attributeType == BattleDef.EBufferAttributeType.Hp)
                    {
                        _useBufferEffect.BattleParams.SuckBlood += Math.Abs((int)value);
                    }
                    else if (_config.attributeType == BattleDef.EBufferAttributeType.Anger)
                    {
                        _useBufferEffect.BattleParams.SuckAnger += Math.Abs((int)value);
                    }
                }
            }
        }
		//buffer使用
		public override void UseBuffer(BattleScene battleScene, BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker = null, BattleRole defenser = null)
		{
			base.UseBuffer(battleScene, useTimeType, battleSkill, attacker, defenser);
			//判断属性改变类型
			AttributeChangeBufferConfig config = _config as AttributeChangeBufferConfig;
            // A null skill leaves the list null, and it is passed to GetValue as is.
            List<BattleParams> paramsList =null;
            if (battleSkill != null)
            {
                paramsList = battleSkill.ParamsList;
            }

            if (useTimeType == BattleDef.EBufferUseTimeType.Add && config.isUseFirstValue)
            {
                _firstValue = GetValue(paramsList) ;
            }
            // Applies on Add only when isAddChange is set, and on any use whose timing matches the
            // config; an immune target receives nothing.
            if ((useTimeType == BattleDef.EBufferUseTimeType.Add && config.isAddChange) || useTimeType == config.useTimeType)
            {    
                if (!_targetRole.CheckImmune(this))
                {
                    float value=0;

                    if (config.isUseFirstValue)
                    {
                        value=_firstValue;
                    }
                    else
                    {
                        value= GetValue(paramsList);
                    }
						if (_config.attributeType == BattleDef.EBufferAttributeType.Hp)
						{
							if(value > 0)
							{
                                // A Seals control turns a heal into 0, though IncrHP still runs.
                                if (_targetRole.CheckControl(BattleDef.EControlType.Seals))
                                {
                                    value = 0;
                                }	
                                _targetRole.IncrHP((int)value);
							}
							else
							{
                                if (_targetRole.CheckControl(BattleDef.EControlType.AbsoluteDefense))
                                {
                                    value = 0;
                                }		
								//计算被击伤害
								float finalHurt = (int)Math.Abs(value);
								_targetRole.ReduceHurt(_useBufferEffect.HurtType,ref finalHurt);
                                _targetRole.RemoveTimeOutShield();
                                //底血量保护
                                if (finalHurt > _targetRole.HP)
                                {
                                    finalHurt = _targetRole.HP;
                                }                                
                                //总伤害(用于统计)
                                if (_spreadRole != null)
                                {
                                    _spreadRole.AllHurt += (int)finalHurt;
                                }  
								_targetRole.DecrHP((int)finalHurt, false);
                                _targetRole.RemoveLethargyControl();
                                // After the HP loss, triggers the target's BeHit buffers with the
                                // spreading role as attacker.
                                _targetRole.UseBuffer(battleScene, BattleDef.EBufferUseTimeType.BeHit, battleSkill, _spreadRole);
                                AddBattleParamsValue(config, _config.attributeType, useTimeType, finalHurt);
							}
						}
						else if (_config.attributeType == BattleDef.EBufferAttributeType.Anger)
						{
							if (value > 0)
							{
                                    // For anger, the amount returned by IncrAnger or DecrAnger
                                    // replaces the computed value, and only a decrease is recorded
                                    // in BattleParams.
                                    value = _targetRole.IncrAnger((int)value, true);
							}
                            else
                            {
                                value = _targetRole.DecrAnger((int)Math.Abs(value), true);
                                AddBattleParamsValue(config, _config.attributeType, useTimeType, value);
                            }

						}

                }
			}
		}
    }
}
