/*
 * Applies the buffers listed in its config to chosen targets after a bullet travel delay. Effect
 * advances a state machine each call: on target choice it spreads and parks the frame counter at
 * the -1000 marker; while spreading it waits for the bullet spread to finish, then reports the
 * skill used and starts the buffer countdown. Buffer runs on every call but does nothing while the
 * marker holds. When the countdown reaches zero each buffer is rolled per target against the
 * success chance, checked for immunity and stacking, and attached, and a Spreaded effect is then
 * marked attacked. Subclasses can change the chance through GetSuccessProb and reuse AddBuffer.
 */
using System;

namespace BattleSystem
{
    public class UseBufferEffect : AttackEffect
    {
        public int[] BufferIds
        {
            get
            {
                var config = _config as UseBufferEffectConfig;
                return config.bufferIds;
            }
        }
        public string BufferShakeId
        {
            get
            {
                var config = _config as UseBufferEffectConfig;
                return config.bufferShakeId;
            }
        }
        public UseBufferEffectConfig GetConfig()
        {
            return _config as UseBufferEffectConfig;
        }
        void StartBuffer(BattleScene battleScene, BattleSkill skill, BattleRole self)
        {
            // The countdown starts at Frame, replacing the -1000 marker so Buffer begins counting.
            _currentFrame = Frame;
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_UseBuffer, self, skill, this, _battleParams.Targets);
            SendBufferBullet(self, _battleParams.Targets);
        }
        void Buffer(BattleScene battleScene, BattleSkill skill, BattleRole self)
        {
            // The -1000 marker set in Effect keeps Buffer idle until StartBuffer runs.
            if(_currentFrame == -1000)
                return;
            _currentFrame--;
            // The bullet moves on every frame while the counter is zero or above, including the
            // frame it reaches zero.
            if (_currentFrame >= 0)
            {
                MoveBufferBullet(battleScene, self, _battleParams.Targets);
            }
            // Buffers are added once: with Frame 3 the counter reads 2 in the starting call, then
            // 1, then 0, and the buffers land; with Frame 0 it drops straight to -1 and the second
            // test adds them on that first call.
            if (_currentFrame == 0 || (Frame == 0 && _currentFrame == -1))
            {
                AddBuffer(battleScene, skill, self);
            }
            // The effect only finishes from the Spreaded state.
            if (_currentFrame <= 0 && _stateType == BattleDef.EEffectStateType.eState_Spreaded)
            {
                _stateType = BattleDef.EEffectStateType.eState_Attacked;
            }
        }
        protected virtual int GetSuccessProb(BattleSkill skill)
        {
            var config = _config as UseBufferEffectConfig;
            // Compared inclusively against a roll between 0 and RANDOM_MAX in AddBuffer.
            return config.successProb;
        }
        protected void SendBufferBullet(BattleRole self, BattleRole[] targets)
        {
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_AddBullet, self, this, targets);
        }
        protected void MoveBufferBullet(BattleScene battleScene, BattleRole self, BattleRole[] targets)
        {
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_BulletMove, battleScene, self, this);
        }
        protected virtual void AddBuffer(BattleScene battleScene, BattleSkill skill, BattleRole self)
        {
            if (!_isAddAnger)
            {
                _isAddAnger = true;
                // A null caster, as passed by the ghost variant, gets no anger.
                if (self != null && !self.CheckControl(BattleDef.EControlType.AddActiveAnger))
                {
                    self.IncrAnger(skill.SelfAddAnger, false);
                }
            }
            var config = _config as UseBufferEffectConfig;
            BufferConfig bufferConfig = null;
            Buffer buffer = null;
            BattleRole[] targets = _battleParams.Targets;
            if (targets != null)
            {
                for (int i = 0; i < config.bufferIds.Length; i++)
                {
                    // Each configured id is resolved to a buffer config, and ids with no config
                    // are skipped.
                    bufferConfig = BufferConfig.GetBufferConfig(config.bufferIds[i].ToString());
                    if (bufferConfig != null)
                    {
                        for (int j = 0; j < targets.Length; j++)
                        {
                            // One roll is drawn per buffer and target before the target is
                            // checked, so null or dead targets still advance the scene's random
                            // sequence.
                            var prob = battleScene.Random.randomValue(0, BattleCalculate.RANDOM_MAX);
                            BattleLog.Debug("AddBuffer:   index:" + prob + "    " + battleScene.Frame +"    length:"+targets.Length);
                            if (prob <= GetSuccessProb(skill))
                            {
                                if (targets[j] != null && !targets[j].IsDead())
                                {
                                    buffer = bufferConfig.NewBuffer(skill);
                                    if (buffer != null)
                                    {
                                        // The buffer takes the effect's level, not the skill's.
                                        buffer.Level = Level;
                                        if (!targets[j].CheckImmune(buffer))
                                        {
                                            // A buffer that fails the stacking check is dropped
                                            // without an event; only immunity raises one.
                                            if (targets[j].CheckAccumulation(buffer))
                                            {
                                                // The buffer is linked to this effect, its roles and
                                                // ghost value before it is added, then its Add-time
                                                // use runs, the target's AddAfter round buffers tick
                                                // and timed-out buffers are removed.
                                                buffer.SetUseBufferEffect(this);
                                                buffer.SetRole(self, targets[j]);
                                                buffer.SetGhostValue(skill);
                                                targets[j].AddBuffer(buffer);
                                                targets[j].DispatchEvent(BattleEventDef.ERoleEvent.eRole_AddBuffer, self, buffer, this);
                                                buffer.UseBuffer(battleScene, BattleDef.EBufferUseTimeType.Add, skill, null, null);
                                                targets[j].RoundBuffer(BattleDef.EBufferRoundTimeType.AddAfter);
                                                targets[j].RemoveTimeOutBuffer();
                                            }
                                        }
                                        else
                                        {
                                            targets[j].DispatchEvent(BattleEventDef.ERoleEvent.eRole_Immune, self, targets[j]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        public override void Effect(BattleScene battleScene, BattleSkill skill, BattleRole self)
        {
            base.Effect(battleScene, skill, self);
            if (_stateType == BattleDef.EEffectStateType.eState_ChooseTargeted)
            {
                Spread(battleScene, self);
                // The counter is parked at the -1000 marker so the Buffer call below does nothing
                // yet.
                _currentFrame = -1000;
            }
            else if(_stateType == BattleDef.EEffectStateType.eState_Spread)
            {
                UpdateSpread(battleScene, self);
                // Once the bullet spread has finished, the skill is reported as used and the
                // buffer countdown starts.
                if (IsBulletSpread(battleScene))
                {
                    battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_UsedSkill, battleScene, self, skill, this);
                    self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_UsedSkill, self, skill, _battleParams);
                    StartBuffer(battleScene, skill, self);
                }
            }   

            // Runs on every call whatever the state; the marker and the countdown decide whether
            // it acts.
            Buffer(battleScene, skill, self);
        }
    }
}
