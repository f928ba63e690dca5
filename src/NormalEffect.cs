/*
 * Base effect shared by the attack effects. It holds the config, spread, target chooser and levels
 * set by `Init`, and a state value that drives the per-frame `Effect` calls. When `Effect` runs in
 * the choose-target state, it writes the chosen targets into `_battleParams`. `CreateBattleParams`
 * must therefore have been called first, because nothing else here creates that object. The
 * protected helpers let subclasses start and advance the spread, and `Clear` returns the effect to
 * idle for its next use.
 */
using FFramework;

namespace BattleSystem {
    public class NormalEffect {
        /// <summary>
        /// Countdown used by the ghost effect. Bullet effects keep their own countdown in each
        /// bullet.
        /// </summary>
        protected int _currentFrame;
        protected ChooseTarget _chooseTarget;
        protected NormalSpread _spread;
        protected EffectConfig _config;
        protected int _level;
        protected int _cultivationLevel;
        protected int _awakeLevel; //觉醒等级
        /// <summary>
        /// Selects what each `Effect` call does. Subclasses move it through choose target, target
        /// chosen, spread and attacked.
        /// </summary>
        protected BattleDef.EEffectStateType _stateType;
        protected int _index;
        /// <summary>
        /// Carries the chosen targets and the total damage dealt by this use of the effect.
        /// </summary>
        protected BattleParams _battleParams;
        protected bool _isAddAnger;

        /// <summary>
        /// Only stores the references and levels. State and battle params are left untouched.
        /// </summary>
        public void Init(EffectConfig config, int level, int cultivationLevel,int awakeLevel, NormalSpread spread, ChooseTarget chooseTarget) {
            _config = config;
            _chooseTarget = chooseTarget;
            _spread = spread;
            _level = level;
            _cultivationLevel = cultivationLevel;
            _awakeLevel = awakeLevel;
        }

        public string Animation {
            get { return _config.animation; }
        }

        public string[] EffectNames {
            get { return _config.effectNames; }
        }

        public string BeHitEffectName {
            get { return _config.beHitEffectName; }
        }

        public float BeHitEffectTime {
            get { return _config.beHitEffectTime; }
        }

        public NormalSpread NormalSpread {
            get { return _spread; }
        }

        /// <summary>
        /// Start value for the frame countdowns.
        /// </summary>
        public int Frame {
            get { return _config.frame; }
        }

        public int BeHitPostionIndex {
            get { return _config.beHitPostionIndex; }
        }

        public int Level {
            get { return _level; }
        }

        public BattleDef.EAOEPostion AOEPostions {
            get { return _config.aoePostions; }
        }

        public bool IsEffectsRotation {
            get { return _config.isEffectsRotation;}
        }

        public string AOEEffectName {
            get { return _config.aoeEffectName; }
        }

        public float AOEEffectTime {
            get { return _config.aoeEffectTime; }
        }

        public string HitSound {
            get { return _config.hitSound; }
        }

        public string BeHitSound {
            get { return _config.beHitSound; }
        }

        public string StartSound {
            get { return _config.startSound; }
        }

        public string ID {
            get { return _config.id;}
        }

        public int CurrentFrame {
            get { return _currentFrame; }
        }

        public BattleDef.EGhostValueType GhostValueType {
            get { return _config.ghostValueType; }
        }

        public float GhostBaseValue {
            get { return _config.ghostBaseValue; }
        }

        public float GhostLevelGrowth {
            get { return _config.ghostLevelGrowth; }
        }

        public float GhostExponentGrowth {
            get { return _config.ghostExponentGrowth; }
        }

        public float[] GhostExponentRate {
            get { return _config.ghostExponentRate; }
        }

        public BattleDef.EEffectStateType StateType {
            get { return _stateType; }
            set { _stateType = value; }
        }

        public BattleParams BattleParams {
            get { return _battleParams; }
        }

        public int Index {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// Returns the chooser's result unchanged, which may be null. It also logs every enemy and
        /// every chosen target, skipping null entries.
        /// </summary>
        protected BattleRole[] OnlyChooseTargets(BattleScene battleScene, BattleSkill battleSkill, BattleRole self) {
            BattleRole[] selfRoles = battleScene.GetSelfRoleDatas(self);
            BattleRole[] enemyRoles = battleScene.GetEnemyRoleDatas(self);
            BattleRole[] targets = _chooseTarget.Choose(battleScene, battleSkill, self, selfRoles, enemyRoles);
            string allEnemyID = "";
            string choosedEnemyIDs = "";
            if (enemyRoles != null) {
                for (int i = 0; i < enemyRoles.Length; i++) {
                    if (enemyRoles[i] != null) {
                        allEnemyID = allEnemyID +"     "+enemyRoles[i].ToString();
                    }
                }
            }
            if (targets != null) {
                for (int i = 0; i < targets.Length; i++) {
                    if (targets[i] != null) {
                        choosedEnemyIDs = choosedEnemyIDs + "     " +targets[i].ToString();
                    }
                }
            }
            BattleLog.Debug("ChooseEnemyRoles:"+allEnemyID+"    ChooseTarget:"+choosedEnemyIDs);
            return targets;
        }

        /// <summary>
        /// A null result ends the effect at once. Any non-null array, even an empty one, moves it
        /// to target-chosen.
        /// </summary>
        protected void ChooseTargets(BattleScene battleScene, BattleSkill battleSkill, BattleRole self) {
            BattleRole[] targets = OnlyChooseTargets(battleScene,battleSkill,self);
            _battleParams.Targets = targets;
            if (targets == null) {
                _stateType = BattleDef.EEffectStateType.eState_Attacked;
            } else {
                _stateType = BattleDef.EEffectStateType.eState_ChooseTargeted;
            }
        }
        
        /// <summary>
        /// Null entries are ignored, so an empty array or an all-null array counts as all dead.
        /// </summary>
        protected bool IsAllDead(BattleRole[] roles) {
            bool isAllDead = true;
            for (int i=0;i<roles.Length;i++) {
                if (roles[i] != null) {
                    if (!roles[i].IsDead()) {
                        isAllDead = false;
                        break;
                    }
                }
            }
            return isAllDead;
        }

        /// <summary>
        /// The spread is given the direction from `self` to the first target only.
        /// </summary>
        protected void Spread(BattleScene battleScene,BattleRole self) {
            _stateType = BattleDef.EEffectStateType.eState_Spread;
            _spread.Spread(battleScene,self,_battleParams.Targets[0].FightPointPosition - self.FightPointPosition);
        }

        protected void UpdateSpread(BattleScene battleScene,BattleRole self) {
            _spread.UpdateSpread(battleScene,self,this);
        }

        protected bool IsBulletSpread(BattleScene battleScene) {
            return _spread.IsBulletSpread(battleScene);
        }

        /// <summary>
        /// Resets only the state and the anger flag. Battle params and per-target arrays are
        /// replaced on the next use.
        /// </summary>
        public void Clear() {
            _stateType = BattleDef.EEffectStateType.eState_Idle;
            _isAddAnger = false;
        }

        /// <summary>
        /// Replaces any earlier params object. Effects hold only the newest one.
        /// </summary>
        public BattleParams CreateBattleParams() {
            _battleParams = new BattleParams();
            return _battleParams;
        }

        /// <summary>
        /// Handles only the choose-target state. Subclasses call this first and then add their own
        /// states.
        /// </summary>
        public virtual void Effect(BattleScene battleScene, BattleSkill skill,BattleRole self) {
            if (_stateType == BattleDef.EEffectStateType.eState_ChooseTarget) {
                ChooseTargets(battleScene,skill,self);
            }
        }
    }
}
