/*
 * Holds one buff or debuff that a spreading role applies to a target. The constructor takes its
 * lifetime in rounds from the config, or from a shape-change skill's level-based round count;
 * RoundBuffer counts it down for the matching timing type, and CheckRemove reports when it has run
 * out. GetValue turns the config's value type into a number, using the roles set by SetRole, the
 * effect set by SetUseBufferEffect, a level-indexed config value and, for ghost buffs, the value
 * stored by SetGhostValue. UseBuffer is a virtual hook whose body is empty here.
 */
using System;
using System.Collections.Generic;
namespace BattleSystem
{
    //buffer类
    public class Buffer
    {
        protected BufferConfig _config;

        protected int _round;

        protected BattleRole _spreadRole;
        protected BattleRole _targetRole;

        protected UseBufferEffect _useBufferEffect;

        /// <summary>
        /// Stays 0 unless SetGhostValue is given a GhostBattleSkill; GetSingleValue also falls back
        /// to it when the config has no values.
        /// </summary>
        protected float _ghostValue;

        //等级
        private int _level;

        public Buffer(BattleSkill skill,BufferConfig config)
        {
            _config = config;
            _round = config.round;
            // A shape-change skill replaces the configured round count with its own Round, which
            // is chosen by the skill's level.
            if(skill is ShapeChangeSkill)
            {
                _round = (skill as ShapeChangeSkill).Round; 
            }
        }

        public string Id
        {
            get
            {
                return _config.id;
            }
        }

        public int AccumulationId
        {
            get
            {
                return _config.accumulationId;
            }
        }

        public bool IsAccumulationSelf
        {
            get
            {
                return _config.isAccumulationSelf;
            }
        }

        public BattleDef.EBufferDebufferType BufferDebufferType
        {
            get
            {
                return _config.bufferDebufferType;
            }
        }

        public BattleDef.EBufferType BufferType
        {
            get
            {
                return _config.bufferType;
            }
        }

        public BattleRole SpreadRole
        {
            get
            {
                return _spreadRole;
            }
        }

        public string HitEffectName
        {
            get
            {
                return _config.hitEffectName;
            }
        }

        public int HitPostion
        {
            get
            {
                return _config.hitPostion;
            }
        }

        public float HitTime
        {
            get
            {
                return _config.hitTime;
            }
        }

        public BattleDef.EBufferIconType IconType
        {
            get
            {
                return _config.iconType;
            }
        }

        public string TitleBufferEffect
        {
            get
            {
                return _config.titleBufferEffect;
            }
        }

        public int TitleBufferPriority
        {
            get
            {
                return _config.titleBufferPriority;
            }
        }

        public string BufferEffect
        {
            get
            {
                return _config.bufferEffect;
            }
        }

        public int BufferPostion
        {
            get
            {
                return _config.bufferPostion;
            }
        }

        public BattleDef.EGhostValueType GhostValueType
        {
            get
            {
                return _config.ghostValueType;
            }
        }

        public float GhostBaseValue
        {
            get
            {
                return _config.ghostBaseValue;
            }
        }

        public float GhostLevelGrowth
        {
            get
            {
                return _config.ghostLevelGrowth;
            }
        }

        public float GhostExponentGrowth
        {
            get
            {
                return _config.ghostExponentGrowth;
            }
        }

        

        public float[] GhostExponentRate
        {
            get
            {
                return _config.ghostExponentRate;
            }
        }

        public int Level
        {
            get
            {
                return _level;
            }
            set
            {
                _level = value;
            }
        }

        /// <summary>
        /// The attack-based value types need SetRole and SetUseBufferEffect called first, because
        /// they read both roles and the effect's hurt type and bonuses. paramsList is used only by
        /// the Hurt, SuckBoold and SuckAnger types, and any type not handled below returns the
        /// plain level value.
        /// </summary>
        public virtual float GetValue(List<BattleParams> paramsList = null)
        {
            if (_config.valueType == BattleDef.EBufferValueType.AttackerAttack1
                || _config.valueType == BattleDef.EBufferValueType.AttackerAttack2)
            {
                //防御者的伤血
                int attack=0;
                int defense=0;
                float attackRate=0;
                float defenseRate=0;
                // A hurt type that is neither physical nor magic leaves attack and defense at 0,
                // so 0 is passed as the base attack to BattleCalculate.GetHurt.
                if (_useBufferEffect.HurtType == BattleDef.EHurtType.eHurt_Physical)
                {
                    attack = _spreadRole.GetPhysicalAttack();
                    defense = _targetRole.GetPhysicalDefense();
                }
                else if (_useBufferEffect.HurtType == BattleDef.EHurtType.eHurt_Magic)
                {
                    attack = _spreadRole.GetMagicAttack();
                    defense = _targetRole.GetMagicDefense();
                }

                //攻击者的属性加成
                attackRate = _spreadRole.AttackRate;
                // The first variant passes 0 for both defense and defense rate, so the target's
                // defense does not reduce it. The second passes the target's physical or magic
                // defense and its DefenseRate. Both results are scaled by the level value.
                if (_config.valueType == BattleDef.EBufferValueType.AttackerAttack1)
                {
                    return BattleCalculate.GetHurt(attack
                                                , _useBufferEffect.AddAllAttackRate, _useBufferEffect.AddAllAttackValue
                                                , 0, 0
                                                , attackRate
                                                , 0
                                                , _useBufferEffect.AddAllHurtValue
                                                , _config.hurtRate)* GetSingleValue();

                }
                else if (_config.valueType == BattleDef.EBufferValueType.AttackerAttack2)
                {
                    //防御者的属性加成
                   defenseRate = _targetRole.DefenseRate;
                    //总的伤血
                   return BattleCalculate.GetHurt(attack
                                                , _useBufferEffect.AddAllAttackRate, _useBufferEffect.AddAllAttackValue
                                                , defense, defenseRate
                                                , attackRate
                                                , 0
                                                , _useBufferEffect.AddAllHurtValue
                                                , _config.hurtRate) * GetSingleValue();
                }
            }
            //攻击者的血量
            else if (_config.valueType == BattleDef.EBufferValueType.AttackerLife)
            {
                int life = 0;

                // With no spreading role set, the value is 0 whatever the level value is.
                if(_spreadRole!=null)
                {
                    life = _spreadRole.HP;
                }

                return life * GetSingleValue();
            }
            else if (_config.valueType == BattleDef.EBufferValueType.Hurt)
            {
                int hurt = 0;
                if (paramsList != null)
                {
                    // Walks backwards to find the most recent non-zero hurt. For entries with
                    // hurts [120, 0] it takes 120 and, with a level value of 0.5, returns 60. If
                    // every entry is 0 or the list is empty, hurt stays 0.
                    for (int i = paramsList.Count - 1; i >= 0; i--)
                    {
                        hurt = paramsList[i].Hurt;
                        if (hurt != 0)
                        {
                            break;
                        }
                    }
                }

                return hurt * GetSingleValue();
            }
            else if (_config.valueType == BattleDef.EBufferValueType.GhostValue)
            {
                // Returned as it is, without multiplying by the level value.
                return _ghostValue;
            }
            else if (_config.valueType == BattleDef.EBufferValueType.SuckBoold)
            {
                int suckBlood = 0;
                if (paramsList != null)
                {
                    // Same backward search as the Hurt case, this time for the latest non-zero
                    // suck-blood amount.
                    for (int i = paramsList.Count - 1; i >= 0; i--)
                    {
                        suckBlood = paramsList[i].SuckBlood;
                        if (suckBlood != 0)
                        {
                            break;
                        }
                    }
                }

                return suckBlood * GetSingleValue();
            }
            else if (_config.valueType == BattleDef.EBufferValueType.SuckAnger)
            {
                int suckAnger = 0;
                if (paramsList != null)
                {
                    // Same backward search again, for the latest non-zero suck-anger amount.
                    for (int i = paramsList.Count - 1; i >= 0; i--)
                    {
                        suckAnger = paramsList[i].SuckAnger;
                        if (suckAnger != 0)
                        {
                            break;
                        }
                    }
                }

                return suckAnger * GetSingleValue();
            }
            
           
            return GetSingleValue();
        }

        public void SetRole(BattleRole spreadRole,BattleRole targetRole)
        {
            _spreadRole = spreadRole;
            _targetRole = targetRole;
        }

        public void SetUseBufferEffect(UseBufferEffect useBufferEffect)
        {
            _useBufferEffect = useBufferEffect;
        }

        
        /// <summary>
        /// Calls with any other timing type leave the round count unchanged.
        /// </summary>
        public void RoundBuffer(BattleDef.EBufferRoundTimeType roundTimeType)
        {
            if(roundTimeType == _config.roundTimeType)
            {
                _round--;
            }
        }
        /// <summary>
        /// True once the round count is 0 or below, so a buffer configured with 0 rounds can be
        /// removed at its first check.
        /// </summary>
        public virtual bool CheckRemove()
        {
            return _round <= 0;
        }


        public virtual void UseBuffer(BattleScene battleScene,
                                     BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker=null, BattleRole defenser = null)
        {
            
        }

        /// <summary>
        /// Any other skill type leaves the ghost value as it was.
        /// </summary>
        public void SetGhostValue(BattleSkill skill)
        {
            if(skill is GhostBattleSkill)
            {
                _ghostValue = BattleCalculate.GetGhostValue(skill as GhostBattleSkill,
                    GhostBaseValue,
                    GhostLevelGrowth,
                    GhostExponentGrowth,
                    GhostExponentRate,
                    GhostValueType);
            }
        }

        /// <summary>
        /// Picks the config value for the buffer's level and clamps to the last entry: with values
        /// [0.1, 0.2, 0.3], level 1 gives 0.2 and level 5 gives 0.3. Without values it falls back
        /// to the ghost value.
        /// </summary>
        protected float GetSingleValue()
        {
            if (_config.values != null && _config.values.Length > 0)
            {
                int levelIndex = _level;
                if (_level > _config.values.Length - 1)
                {
                    levelIndex = _config.values.Length - 1;
                }
                return _config.values[levelIndex];
            }
            return _ghostValue;
        }


        

    }
}
