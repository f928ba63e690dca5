/*
 * Applies a ghost skill's buffers on a frame countdown driven by Update, not by the base Effect
 * state machine. Use chooses targets, records the params on the skill and raises the ghost-hit
 * scene event. Each later Update call lowers the counter, adds the buffers when it equals the
 * configured bulletHitFrame, and at zero raises the hited event and marks the effect attacked. A
 * config successProb of zero switches the chance to the ghost growth formula.
 */
namespace BattleSystem
{
    public class GhostUseBufferEffect : UseBufferEffect, IGhostEffect
    {
        public void Use(BattleScene battleScene, BattleSkill battleSkill, BattleRole[] selfRoles, BattleRole[] enemyRoles)
        {
            // The state is set before choosing so that Update's range check lets later calls count
            // down.
            _stateType = BattleDef.EEffectStateType.eState_ChooseTargeted;
            _currentFrame = Frame;
            _battleParams = new BattleParams();
            _battleParams.Targets = _chooseTarget.Choose(battleScene, battleSkill, null, selfRoles, enemyRoles);
            if (_battleParams.Targets == null)
            {
                // With no targets the effect is finished at once: no params are added to the skill
                // and Update does nothing.
                _stateType = BattleDef.EEffectStateType.eState_Attacked;
                return;
            }
            battleSkill.ParamsList.Add(_battleParams);
            battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_GhostHit, this, _battleParams.Targets,battleScene,battleSkill);
        }

        public void Update(BattleScene battleScene, GhostBattleSkill skill)
        {
            // Counting runs only for states from ChooseTargeted up to, but not including,
            // Attacked.
            if (_stateType >= BattleDef.EEffectStateType.eState_ChooseTargeted && _stateType < BattleDef.EEffectStateType.eState_Attacked)
            {
                _currentFrame--;
                // The counter is lowered before this test, so with Frame 10 and bulletHitFrame 4
                // the buffers land on the sixth call and the tenth call ends the effect; a
                // bulletHitFrame of 10 or more is never matched.
                if (_currentFrame == GetConfig().bulletHitFrame)
                {
                    // The caster is passed as null, so AddBuffer skips the caster's anger gain and
                    // sets a null source on each buffer.
                    AddBuffer(battleScene, skill, null);
                }
                if (_currentFrame <= 0)
                {
                    battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_GhostHited, this, _battleParams.Targets);
                    _stateType = BattleDef.EEffectStateType.eState_Attacked;
                }
            }
        }
        protected override int GetSuccessProb(BattleSkill skill)
        {
            var config = _config as GhostUseBufferEffectConfig;
            if (config.successProb == 0)
            {
                // The formula's result is truncated to int before it is compared with the random
                // roll.
                return (int)BattleCalculate.GetGhostValue(skill as GhostBattleSkill, GhostBaseValue, GhostLevelGrowth, GhostExponentGrowth, GhostExponentRate, GhostValueType);
            }
            return config.successProb;
        }
    }
}
