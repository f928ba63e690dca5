/*
 * Runs a melee attack as a state machine advanced once per Effect call: after targets are chosen
 * it hands the return mover to the role and spreads, then moves to the targets, attacks over a
 * frame countdown, and finally reports the skill as used. The movers move it on by setting the
 * effect's state, so Init must supply both before Effect runs. Damage for every target is rolled
 * once at the first hit frame and then dealt in shares across the configured hit frames, with
 * dodge, critical and anger handled at that first hit.
 */
using System;

namespace BattleSystem
{
    public class MeleeEffect : AttackEffect
    {
        /// <summary>
        /// _moveToTarget drives the approach; _moveBack is only handed to the role for the return.
        /// </summary>
        MoveToTarget _moveToTarget;
        MoveToTarget _moveBack;
        public void Init(MoveToTarget moveToTarget, MoveToTarget moveBack)
        {
            _moveToTarget = moveToTarget;
            _moveBack = moveBack;
        }
        public override void Effect(BattleScene battleScene, BattleSkill skill, BattleRole self)
        {
            base.Effect(battleScene, skill, self);
            // Each branch handles one state and the called methods change it, so one call moves
            // the effect at most one step.
            if (_stateType == BattleDef.EEffectStateType.eState_ChooseTargeted)
            {
                // The return mover is given to the role before spreading starts.
                self.MoveBack(battleScene, _moveBack);
                Spread(battleScene, self);
            }
            else if(_stateType == BattleDef.EEffectStateType.eState_Spread)
            {
                UpdateSpread(battleScene, self);
            }
            else if(_stateType == BattleDef.EEffectStateType.eState_Spreaded)
            {
                // The mover's Move sets eState_Move, so later calls go to UpdateMove.
                Move(battleScene, self);
            }
            else if(_stateType == BattleDef.EEffectStateType.eState_Move)
            {
                UpdateMove(battleScene, self);
            }
            else if(_stateType == BattleDef.EEffectStateType.eState_Moved)
            {
                // The mover sets Moved when its countdown ends.
                Attack(battleScene, skill, self);
            }
            else if(_stateType == BattleDef.EEffectStateType.eState_Attack)
            {
                UpdateAttack(battleScene, skill, self);
            }
        }
        void Move(BattleScene battleScene, BattleRole self)
        {
            _moveToTarget.Move(battleScene, self, _battleParams.Targets, this);
        }
        public void UpdateMove(BattleScene battleScene, BattleRole self)
        {
            _moveToTarget.UpdateMove(battleScene, self, _battleParams.Targets, this);
        }
        public void Attack(BattleScene battleScene, BattleSkill battleSkill, BattleRole self)
        {
            BattleRole[] targets = _battleParams.Targets;
            // If every current target is dead, targets are chosen again; the old ones are kept
            // when the new choice is null or also all dead.
            if (IsAllDead(targets))
            {
                targets = OnlyChooseTargets(battleScene, battleSkill, self);
                if (targets != null && !IsAllDead(targets))
                {
                    _battleParams.Targets = targets;
                }
            }
            // The countdown restarts from Frame and the number of hits equals the length of
            // hitFrames.
            _currentFrame = Frame;
            _attackIndex = 0;
            _attackNums = _config.hitFrames.Length;
            _stateType = BattleDef.EEffectStateType.eState_Attack;
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_Attack, self, this);
        }
        public void UpdateAttack(BattleScene battleScene, BattleSkill skill, BattleRole self)
        {
            _currentFrame--;
            // AttackFrames entries only announce the hit, and the return means a frame matching
            // both lists only raises AttackHit.
            if (_attackIndex < AttackFrames.Length && _currentFrame == AttackFrames[_attackIndex])
            {
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_AttackHit, self, this);
                return;
            }
            else if (_currentFrame == _config.hitFrames[_attackIndex])
            {
                BattleRole[] targets = _battleParams.Targets;
                // The first hit rolls hit, damage and critical for every target and stores them
                // for the later hits.
                if (_attackIndex == 0)
                {
                    // The flag keeps the caster's anger gain to a single time while it stays set.
                    if(!_isAddAnger)
                    {
                        _isAddAnger = true;
                        if(!self.CheckControl(BattleDef.EControlType.AddActiveAnger))
                        {
                            self.IncrAnger(skill.SelfAddAnger,false);
                        }
                    }
                    // The per-target arrays are rebuilt at each first hit, sized to the current
                    // target list.
                    _attackHurt = new float[targets.Length];
                    _initAttackHurt = new float[targets.Length];
                    _hits = new bool[targets.Length];
                    _critical = new bool[targets.Length];
                    for (int i = 0; i < targets.Length; i++)
                    {
                        _hits[i] = BattleCalculate.IsHit(battleScene, self, targets[i]);
                        if (_hits[i])
                        {
                            _attackHurt[i] = BattleCalculate.AttackHurt(battleScene, skill, this, self, targets[i]);
                            _critical[i] = BattleCalculate.IsCritical(battleScene, self, targets[i]);
                            if (_critical[i])
                            {
                                // The critical multiplier applies to the whole total before it is
                                // split across hits.
                                _attackHurt[i] *= BattleCalculate.CRITICAL_HURT_RATE;
                            }
                            //目标增加怒气  绝对防御状态目标不加反击怒气
                            if (!targets[i].CheckControl(BattleDef.EControlType.AbsoluteDefense) && !targets[i].CheckControl(BattleDef.EControlType.AddPassivityAnger))
                            {
                                targets[i].IncrAnger(skill.TargetAddAnger, false);
                            }
                            // The full total is kept for sizing shares, while _attackHurt counts
                            // down what remains.
                            _initAttackHurt[i] = _attackHurt[i];
                        }
                        
                    }
                    // When every target dodged and there are several hits, dodge events go out
                    // once and the counter is set to 0, so the next call ends the attack; with one
                    // hit the loop below raises the dodges instead.
                    if (IsAllDodge(_hits) && _attackNums > 1)
                    {

                        for (int i = 0; i < targets.Length; i++)
                        {
                            targets[i].DispatchEvent(BattleEventDef.ERoleEvent.eRole_Dodge, self, targets[i]);
                        }
                        _currentFrame = 0;
                        return;
                    }
                }
                float hurt = 0;
                for (int i = 0; i < targets.Length; i++)
                {
                    if (_hits[i])
                    {
                        // Each share is the total divided by the hit count, rounded up, at least 1
                        // and capped by the remainder: 100 over 3 hits gives 34, 34, then 32; a
                        // total of 0 gives 0.
                        hurt = _initAttackHurt[i] / (_attackNums * 1f);
                        hurt = (float)System.Math.Ceiling(hurt);
                        hurt = System.Math.Max(1, hurt);
                        if (hurt > _attackHurt[i])
                        {
                            hurt = _attackHurt[i];
                        }
                        // Absolute defense zeroes the damage, but the hit events and buffer
                        // triggers below still run.
                        if (targets[i].CheckControl(BattleDef.EControlType.AbsoluteDefense))
                        {
                            hurt = 0;
                        }
                        // The target's own reduction can then change the amount through the ref
                        // parameter.
                        targets[i].ReduceHurt(HurtType, ref hurt);
                        targets[i].RemoveTimeOutShield();
                        // Capped at current HP, so the recorded totals never count damage past
                        // zero HP.
                        if (hurt > targets[i].HP)
                        {
                            hurt = targets[i].HP;
                        }
                        // The remainder drops by the amount actually dealt, after reduction and
                        // the HP cap.
                        _attackHurt[i] -= hurt;
                        _battleParams.Hurt += (int)hurt;
                        self.AllHurt += (int)hurt;
                        self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_Hit, self, this, targets);
                        targets[i].DispatchEvent(BattleEventDef.ERoleEvent.eRole_BeHit, targets[i], self, this);
                        BattleLog.Debug(new object[] { "MeleeEffect UpdateAttackerAttack:" + self + " hurt:" + hurt });
                        // The critical flag is passed only on the first hit, so a critical is
                        // reported once per attack.
                        targets[i].DecrHP((int)hurt, _critical[i] && (_attackIndex == 0), this);
                        self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_AttackHurt, self, this, targets);
                        // Only the last hit clears lethargy and triggers the target's BeHit
                        // buffers.
                        if (_attackIndex == _config.hitFrames.Length - 1)
                        {
                            targets[i].RemoveLethargyControl();
                            targets[i].UseBuffer(battleScene, BattleDef.EBufferUseTimeType.BeHit, skill, self);
                        }
                        
                    }
                    else
                    {
                        targets[i].DispatchEvent(BattleEventDef.ERoleEvent.eRole_Dodge, self, targets[i]);
                    }
                }
                _attackIndex++;
                if (_attackIndex >= _config.hitFrames.Length)
                {
                    // The index wraps to 0 after the last hit, keeping hitFrames lookups in range.
                    _attackIndex = 0;
                }
            }
            else if (_currentFrame <= 0)
            {
                _stateType = BattleDef.EEffectStateType.eState_Attacked;
                battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_UsedSkill, battleScene, self, skill, this);
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_UsedSkill, self, skill, _battleParams);
            }
        }
        /// <summary>
        /// These accessors cast the config to MeleeEffectConfig on every read.
        /// </summary>
        public string[] AttackEffectNames 
        {
            get
            {
                var config = _config as MeleeEffectConfig;
                return config.attackEffectNames;
            }
        }
        public int[] AttackEffectIndexs
        {
            get
            {
                var config = _config as MeleeEffectConfig;
                return config.attackEffectIndexs;
            }
        }
        public string AOESound_
        {
            get
            {
                var config = _config as MeleeEffectConfig;
                return config.AOESound;
            }
        }
        public MoveToTarget MoveToTarget
        {
            get
            {
                return _moveToTarget;
            }
        }
        public string[] BulletEffectNames
        {
            get
            {
                var config = _config as MeleeEffectConfig;
                return config.bulletEffectNames;
            }
        }
        public BattleDef.EHideType HideType
        {
            get
            {
                MeleeEffectConfig config = _config as MeleeEffectConfig;
                return config.hideType;
            }
        }
        public int[] AttackFrames
        {
            get
            {
                var config = _config as MeleeEffectConfig;
                return config.attackFrames;
            }
        }
    }
}
