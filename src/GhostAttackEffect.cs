/*
 * Runs a ghost attack that is not tied to a caster role. `Use` picks targets from the roles of
 * both sides, adds a new `BattleParams` to the skill and announces the attack. After that,
 * `Update` is called every frame. It counts `_currentFrame` down from `Frame` and walks two
 * cursors, one through `BulletHitFrame` for be-hit events and one through `hitFrames` for damage.
 * A cursor advances only when the countdown equals its current entry, so each array must be in
 * descending order for every entry to fire. At frame 0 it announces the end and becomes attacked.
 */
using FFramework;
namespace BattleSystem {

    public class GhostAttackEffect : BulletEffect,IGhostEffect {

        /// <summary>
        /// Cursor into `BulletHitFrame`.
        /// </summary>
        private int _currentBulletHitIndex;
        private int _currentHitIndex;

        /// <summary>
        /// When the chooser returns null, the effect goes straight to attacked and nothing is added
        /// to the skill. `self` is passed to the chooser as null.
        /// </summary>
        public void Use(BattleScene battleScene,BattleSkill battleSkill,BattleRole[] selfRoles,BattleRole[] enemyRoles) {
            _stateType = BattleDef.EEffectStateType.eState_ChooseTargeted;
            _currentFrame = Frame;
            _battleParams = new BattleParams();
            _battleParams.Targets = _chooseTarget.Choose(battleScene,battleSkill,null,selfRoles,enemyRoles);
            if (_battleParams.Targets == null) {
                _stateType = BattleDef.EEffectStateType.eState_Attacked;
                return;
            }
            battleSkill.ParamsList.Add(_battleParams);
            battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_GhostHit,this,_battleParams.Targets,battleScene,battleSkill);
            _currentBulletHitIndex = 0;
            _currentHitIndex = 0;
        }

        /// <summary>
        /// Acts only while the state lies strictly between none and attacked, in enum order.
        /// </summary>
        public void Update(BattleScene battleScene,GhostBattleSkill skill) {
            if (_stateType >BattleDef.EEffectStateType.eState_None && _stateType < BattleDef.EEffectStateType.eState_Attacked) {
                _currentFrame--;  
                int bulletHitFrame = 0;
                if (_currentBulletHitIndex >= BulletHitFrame.Length) {
                    // -1 marks this array as used up, so no further be-hit events fire.
                    bulletHitFrame = -1;
                } else {
                    bulletHitFrame = BulletHitFrame[_currentBulletHitIndex];
                }
                int hitFrame = 0;
                if (_currentHitIndex >= _config.hitFrames.Length) {
                    hitFrame = -1;
                } else {
                    hitFrame = _config.hitFrames[_currentHitIndex];
                }
                // An impact frame and a damage frame may fall on the same frame; both then fire.
                if (_currentFrame == bulletHitFrame) {
                    _currentBulletHitIndex++;
                    BattleRole[] targets = _battleParams.Targets;
                    for (int i = 0; i < targets.Length; i++) {
                        targets[i].DispatchEvent(BattleEventDef.ERoleEvent.eRole_BeHit, targets[i], null, this);
                    }
                }
                if (_currentFrame == hitFrame) {
                    _currentHitIndex++;
                    BattleRole[] targets = _battleParams.Targets;
                    // The skill formula gives a total that is divided evenly over the damage
                    // frames, and every target receives the full share. For example, 90 over 3
                    // frames deals 30 per frame to each target.
                    float attackHurt = BattleCalculate.GetGhostValue(skill, GhostBaseValue, GhostLevelGrowth, GhostExponentGrowth, GhostExponentRate, GhostValueType);
                    attackHurt = attackHurt / _config.hitFrames.Length;
                    for (int i = 0; i < targets.Length; i++) {
                        float targetHurt = attackHurt;
                        if (targets[i].CheckControl(BattleDef.EControlType.AbsoluteDefense)) {
                            targetHurt = 0;
                        }
                        targets[i].ReduceHurt(HurtType, ref targetHurt);
                        targets[i].RemoveTimeOutShield();
                        if (targetHurt > targets[i].HP) {
                            targetHurt = targets[i].HP;
                        }
                        skill.AllHurt += (int)targetHurt;
                        // Ghost damage is never flagged as critical, and no attacking effect is
                        // passed.
                        targets[i].DecrHP((int)targetHurt, false);
                        targets[i].RemoveLethargyControl();
                        targets[i].UseBuffer(battleScene, BattleDef.EBufferUseTimeType.BeHit, null, null);
                    }
                } else if (_currentFrame <= 0) {
                    battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_GhostHited,this,_battleParams.Targets);
                    _stateType = BattleDef.EEffectStateType.eState_Attacked;
                }
            }
        }
    }
}
