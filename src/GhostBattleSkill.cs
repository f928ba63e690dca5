/*
 * Runs a ghost skill in two stages. Use records the camp and the two role arrays, starts a
 * countdown of SpreadFrame frames and announces the spread. Update is then called every frame and
 * returns true while the skill is still running. When the countdown runs out, Update starts and
 * updates only the effects that implement IGhostEffect, passing them the stored role arrays, and
 * clears the skill once all of those effects reach the attacked state.
 */
using System;
namespace BattleSystem
{
    public class GhostBattleSkill:BattleSkill
    {
        BattleRole[] _selfRoles;
        BattleRole[] _enemyRoles;

        int _exponent;
        int _currentFrame;

        //总伤血
        int _allHurt;
        public int Exponent
        {
            get
            {
                return _exponent;
            }
            set
            {
                _exponent = value;
            }
        }

        /// <summary>
        /// These properties cast the config to GhostBattleSkillConfig, so the skill must be
        /// initialised with that config type, or reading them fails with a null reference.
        /// </summary>
        public string SpreadEffectName
        {
            get
            {
                GhostBattleSkillConfig config = _config as GhostBattleSkillConfig;
                
                return config.spreedEffectName;
            }
        }

        public int SpreadFrame
        {
            get
            {
                GhostBattleSkillConfig config = _config as GhostBattleSkillConfig;

                return config.spreadFrame;
            }
        }

        public string SkillNameSound_
        {
            get
            {
                GhostBattleSkillConfig config = _config as GhostBattleSkillConfig;

                return config.skillNameSound;
            }
        }

        public int AllHurt
        {
            get
            {
                return _allHurt;
            }
            set
            {
                _allHurt = value;
            }
        }

        BattleDef.ECampType _campType;

        public BattleDef.ECampType CampType
        {
            get
            {
                return _campType;
            }
        }

        public void Use(BattleScene battleScene,BattleDef.ECampType campType, BattleRole[] selfRoles, BattleRole[] enemyRoles)
        {
            _campType = campType;
            _currentFrame = SpreadFrame;
            
            _selfRoles = selfRoles;
            _enemyRoles = enemyRoles;

            //#幽灵技能使用事件
            battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_SpreadGhostSkill,
            new object[] { this });
            
        }

        /// <summary>
        /// Example with SpreadFrame 3: the first two calls only count down to 2 and then 1. The
        /// third call reaches 0, raises the hit event and starts the effects in the same call.
        /// </summary>
        public bool Update(BattleScene battleScene)
        {
            IGhostEffect ghostEffect = null;
            NormalEffect effect = null;
             
            // Stays false while the countdown is still positive, so the call returns true and the
            // caller keeps updating.
            bool isAllUsed = false;
            _currentFrame--;
            if(_currentFrame == 0 )
            {
                //运行完成
                 //#幽灵技能命中了目标事件
                battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_SpreadedGhostSkill,
                new object[] { this });
            }
            
            if (_currentFrame <= 0)
            {
                isAllUsed = true;
                //运行时间
                for (int i = 0; i < _effects.Length; i++)
                {
                    // Effects that are not ghost effects are skipped and do not keep the skill
                    // open. If none are present, isAllUsed stays true and the skill clears on the
                    // first frame after the countdown.
                    if (_effects[i] is IGhostEffect)
                    {
                        effect = _effects[i];
                        ghostEffect = effect as IGhostEffect;
                        
                        // Same exact-frame start rule as the base skill, but here the Index is
                        // assigned before the parameters are added, and the ghost effect receives
                        // the stored role arrays.
                        if (effect.StateType == BattleDef.EEffectStateType.eState_None
                            && _runFrame == GetDelayFrame(i))
                        {
                            //效果开始使用，效果进入 具体使用状态
                            effect.Index = _effectIndex;
                            _effectIndex++;
                            _paramsList.Add(effect.CreateBattleParams());

                            ghostEffect.Use(battleScene,this,_selfRoles,_enemyRoles);
                        }
                        
                        ghostEffect.Update(battleScene, this);
                        
                  
                        if (effect.StateType != BattleDef.EEffectStateType.eState_Attacked)
                        {
                            //如果所有效果没有都使用完毕
                            isAllUsed = false;
                        }
                    }
                }

                if (isAllUsed)
                {
                    Clear();
                }
                
                
                //计时器
                _runFrame++;
            }

            return !isAllUsed;
        }

    }
}
