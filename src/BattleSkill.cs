/*
 * Runs one skill's effects frame by frame. Init stores the config, levels, type, effect array and
 * anger amounts. Update is then called once per frame: it starts each effect when the frame timer
 * equals that effect's configured delay, drives the effects that have started, raises the
 * use-skill events once, and ends the skill when every effect reports the attacked state. Clear
 * resets the timer, effect counter, parameter list and each effect so the skill can run again.
 * Config-backed properties read straight from the config, so Init must run before they are used.
 */
using System;
using System.Collections.Generic;
namespace BattleSystem
{
    public class BattleSkill
    {
        protected int _level;
         protected int _awakeLevel;  //觉醒技能增幅
        protected int _cultivationLevel;
        BattleDef.ESkillType _type;
        //效果
        protected NormalEffect[] _effects;
        //自己加的怒气
        private int _selfAddAnger;
        //目标加的怒气
        private int _targetAddAnger;
        //是否已经释放
        bool _isUsed;

        //消耗的怒气
        private int _consumeAnger;

        //配置数据
        protected BattleSkillConfig _config;
        

        //方法
        public void Init(BattleSkillConfig config, int level, int cultivationLevel, int awakeLevel,
                    BattleDef.ESkillType type,NormalEffect[] effects,int selfAddAnger,int targetAddAnger)
        {
            _config = config;
            _level = level;
            _cultivationLevel = cultivationLevel;
            _awakeLevel = awakeLevel;
            _type = type;
            _effects = effects;
            _selfAddAnger = selfAddAnger;
            _targetAddAnger = targetAddAnger;
            // Every skill starts with the tag set; the multi-team scene clears it once it has sent the
            // skill to the server.
            _isMultiTagSkill = true;
        }


        public BattleDef.ESkillType Type
        {
            get {
                return _type;
            }
        }

        public int TargetAddAnger
        {
            get
            {
                return _targetAddAnger;
            }
        }

        public float HurtRate
        {
            get
            {
                return _config.hurtRate;
            }
        }



        public string ID
        {
            get
            {
                return _config.id;
            }
        }

        protected bool _isMultiTagSkill;

        public bool IsMultiTagSkill
        {
            get
            {
                return _isMultiTagSkill;
            }
            set
            {
                _isMultiTagSkill = value;
            }
        }

        public int Level
        {
            get
            {
                return _level;
            }
        }

        public NormalEffect[] Effects
        {
            get
            {
                return _effects;
            }
        }

        /// <summary>
        /// Init does not set this; it stays 0 until something assigns it through this setter.
        /// </summary>
        public int ConsumeAnger
        {
            get
            {
                return _consumeAnger;
            }
            set
            {
                _consumeAnger = value;
            }
        }

        public int SelfAddAnger
        {
            get
            {
                return _selfAddAnger;
            }
        }

        bool _auto = true;

        //是否自动尝试释放
        public bool Auto
        {
            get
            {
               return _auto;
            }
            set
            {
                _auto = value;                
            }
        }

        public string CameraAnimation
        {
            get
            {
                return _config.cameraAnimation;
            }
        }

        public string SkillName
        {
            get
            {
                return _config.name;
            }
        }

        public string SkillNameSound
        {
            get
            {
                return _config.skillNameSound;
            }
        }

        /// <summary>
        /// Gains one entry each time an effect starts, in start order, so an effect's Index equals
        /// the position of its entry until Clear empties the list.
        /// </summary>
        protected List<BattleParams> _paramsList = new List<BattleParams>();

        public List<BattleParams> ParamsList
        {
            get
            {
                return _paramsList;
            }
        }

        public int[] EffectDelayFrames
        {
            get {
                return _config.effectDelayFrames;
            }
        }

        //计时器
        protected int _runFrame;
        public int RunFrame
        {
            get
            {
                return _runFrame;
            }
        }

        //使用的效果指针
        protected int _effectIndex;
        /// <summary>
        /// Needs Init first, because the loop reads _effects. Example with two effects and delays
        /// [0, 5]: on frame 0 the first effect starts with Index 0, on frame 5 the second starts
        /// with Index 1, and the skill ends on the first frame both are in the attacked state.
        /// </summary>
        public void Update(BattleScene battleScene, BattleRole self)
        {
            
            NormalEffect effect = null;
            
            bool isAllUsed  = true;

            //运行时间
            for (int i = 0; i < _effects.Length; i++)
            {
                effect = _effects[i];
                // The comparison is exact, so an effect starts only on the frame equal to its
                // delay; a missing delay entry counts as 0 (see GetDelayFrame).
                if (effect.StateType == BattleDef.EEffectStateType.eState_None
                    && _runFrame == GetDelayFrame(i))
                {
                    //效果开始使用，效果进入 具体使用状态
                    effect.StateType = BattleDef.EEffectStateType.eState_ChooseTarget;
                    _paramsList.Add(effect.CreateBattleParams());
                    //传递序号
                    effect.Index = _effectIndex;
                    _effectIndex++;
                }
                // A started effect is driven every frame, including the frame on which it starts.
                if (effect.BattleParams != null)
                {
                    //效果已经开始使用
                    effect.Effect(battleScene, this,self);
                }
                
                //触发技能使用事件
                if(!_isUsed && _effectIndex==1)
                { 
                    //#技能攻击事件
                    _isUsed = true;

                    battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_UseSkill,
                    new object[] { battleScene,self,this,_effects[0] });
                    self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_UseSkill,
                    new object[] { self,this });
                }
                
                
                
                if(effect.StateType != BattleDef.EEffectStateType.eState_Attacked)
                {
                    //如果所有效果没有都使用完毕
                    isAllUsed = false;
                }
            }


            // With an empty effect list this is true on the first frame, so the skill ends
            // immediately. The timer stays at 0 after Clear, so a later use starts on frame 0.
            if (isAllUsed)
            {
     
                //已经攻击
                Clear();
                // Marks the role as having acted this round once all of its effects have finished.
                self.RoundState = BattleDef.ERoleRoundState.eRound_Actioned;
                return;
            }


            //计时器
            _runFrame++;
        }

        /// <summary>
        /// Returns the configured delay for the effect at this index, or 0 when the config has no
        /// delay array or the array is too short; with delays [3], the second effect gets 0 and
        /// starts on frame 0.
        /// </summary>
        protected int GetDelayFrame(int index)
        {
            int delayFrame = 0;
            if(EffectDelayFrames!=null && index < EffectDelayFrames.Length)
            {
                delayFrame = EffectDelayFrames[index];
            }
            return delayFrame;
        }

        /// <summary>
        /// Auto, ConsumeAnger and IsMultiTagSkill are not reset here, so they carry over from one
        /// use to the next.
        /// </summary>
        public void Clear()
        {
            _isUsed = false;
            _runFrame = 0;
            _effectIndex = 0;
            _paramsList.Clear();
            for(int i=0;i<_effects.Length;i++)
            {
                _effects[i].Clear();
            }
            
        }
        
        
    }
}
