/*
 * Moves a melee attacker in a straight line to a point derived from its targets and back to its
 * start, spreading the remaining distance evenly over the frames left. Move computes the
 * destination once through CountTargetPostion. UpdateMove advances one frame per call, re-aiming
 * each frame when the move follows the target, and marks the effect Moved when the counter runs
 * out. MoveBack aims at the role's initial position, and UpdateMoveBack steps toward it only while
 * the role is Actioned or Idle, returning true on its last frame.
 */
using System;

namespace BattleSystem
{
    public class LineMove : MoveToTarget
    {
        /// <summary>
        /// Destination shared by the approach and the return; Move and MoveBack set it and the
        /// update methods read it.
        /// </summary>
        SimpleVector3 _targetPostion;
        public override SimpleVector3 GetTargetPostion()
        {
            return _targetPostion;
        }
        public override void Move(BattleScene battleScene, BattleRole self, BattleRole[] targets, MeleeEffect effect)
        {
            // The base resets the counter to Frame and switches the effect to eState_Move before
            // the start event goes out.
            base.Move(battleScene, self, targets, effect);
            _targetPostion = CountTargetPostion(battleScene, self, targets);
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_MoveStart, self, targets, this, effect, battleScene);
        }
        /// <summary>
        /// The destination is a target-side point minus the attacker's own attack offset, so that
        /// offset point ends up on it; only targets[0] is consulted, and null targets give the zero
        /// vector.
        /// </summary>
        public override SimpleVector3 CountTargetPostion(BattleScene battleScene, BattleRole self, BattleRole[] targets)
        {
            SimpleVector3 pos = SimpleVector3.zero;
            if (targets == null)
            {
                return pos;
            }
            if (MovePostionType == BattleDef.EMovePostionType.eMovePostionType_Target)
            {
                // Follows where the target's hurt point is now.
                pos = targets[0].HurtPostion - GetAttackPostion(self);
            }
            else if (MovePostionType == BattleDef.EMovePostionType.eMovePostionType_TargetInitPostion)
            {
                // Uses the target's slot in its camp's layout plus its hurt offset, so wherever
                // the target has been displaced to is ignored.
                pos = SimpleVector3.FloatToSimpleVector3(battleScene.GetPostions(targets[0].CampType)[targets[0].Index]) + targets[0].HurtOffetPostion - GetAttackPostion(self);
            }
            else if (MovePostionType == BattleDef.EMovePostionType.eMovePostionType_Column)
            {
                // Folds the index into 0 to 2, so index 7 gives slot 1, the slot sharing its
                // column.
                int index = targets[0].Index % 3;
                BattleRole[] roles = battleScene.GetBattleRoles(targets[0].CampType);
                pos = SimpleVector3.FloatToSimpleVector3(battleScene.GetPostions(targets[0].CampType)[index]) - GetAttackPostion(self);
                // The hurt offset is added only when a role stands in that slot.
                if (roles[index] != null)
                {
                    pos += roles[index].HurtOffetPostion;
                }
            }
            else if (MovePostionType == BattleDef.EMovePostionType.eMovePostionType_Row)
            {
                // Picks the middle slot of the target's row of three: index 7 gives 2*3+1 = 7,
                // index 3 gives 4, index 0 gives 1.
                int index = targets[0].Index / 3 * 3 + 1;
                BattleRole[] roles = battleScene.GetBattleRoles(targets[0].CampType);
                pos = SimpleVector3.FloatToSimpleVector3(battleScene.GetPostions(targets[0].CampType)[index]) - GetAttackPostion(self);
                if (roles[index] != null)
                {
                    pos += roles[index].HurtOffetPostion;
                }
            }
            // A defending attacker also shifts by the difference between the fight points;
            // UpdateMove repeats this correction when re-aiming.
            if (self.CampType == BattleDef.ECampType.eCampType_Defense)
            {
                pos += targets[0].FightPointPosition - self.FightPointPosition;
            }
            return pos;
        }
        public override void UpdateMove(BattleScene battleScene, BattleRole self, BattleRole[] targets, MeleeEffect effect)
        {
            base.UpdateMove(battleScene, self, targets, effect);
            _currentFrame--;
            if (_currentFrame <= 0)
            {
                // Setting Moved makes MeleeEffect.Effect start the attack on its next call.
                effect.StateType = BattleDef.EEffectStateType.eState_Moved;
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_MoveEnd, self, targets[0],this);

            }
            else
            {
                // Only the Target position type re-aims every frame; the other types keep the
                // point computed in Move.
                if (MovePostionType == BattleDef.EMovePostionType.eMovePostionType_Target)
                {
                    if (self.CampType == BattleDef.ECampType.eCampType_Defense)
                    {
                        _targetPostion = targets[0].HurtPostion - GetAttackPostion(self) + targets[0].FightPointPosition - self.FightPointPosition;
                    }
                    else
                        _targetPostion = targets[0].HurtPostion - GetAttackPostion(self);
                }
                // Each step covers the remaining offset divided by the frames left, which is above
                // zero here: with Frame 3 and a distance of 30, the first call moves 15, the
                // second moves 15 and arrives, and the third marks the move done.
                SimpleVector3 offset = _targetPostion - self.Postion;
                self.Postion += offset / (_currentFrame * 1.0f);
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_Move, self, battleScene,targets[0]);
            }
        }
        public override void MoveBack(BattleScene battleScene, BattleRole self)
        {
            // The base resets the counter, so the return takes Frame frames as well.
            base.MoveBack(battleScene, self);
            _targetPostion = self.InitPostion;
        }
        public override bool UpdateMoveBack(BattleScene battleScene, BattleRole self)
        {
            base.UpdateMoveBack(battleScene, self);
            // In any other round state the call returns false without counting, so the return
            // waits.
            if (self.RoundState != BattleDef.ERoleRoundState.eRound_Actioned &&
                self.RoundState != BattleDef.ERoleRoundState.eRound_Idle)
                return false;
            // The start event fires once, on the first counted call while the counter still equals
            // Frame.
            if(_currentFrame == Frame)
            {
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_MoveBackStart, self,this);
            }
            _currentFrame--;
            if (_currentFrame <= 0)
            {
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_MoveBackEnd, self);
                // The call before this one divided by 1 and so placed the role on its initial
                // position.
                return true;
            }
            else
            {
                SimpleVector3 offset = _targetPostion - self.Postion;
                self.Postion += offset / (_currentFrame * 1.0f);
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_MoveBack, self);
                return false;
            }
        }
        private SimpleVector3 GetAttackPostion(BattleRole role)
        {
            // The attack offset is picked from the role's offset array by the config's
            // attackOffsetType.
            return role.AttackOffsetPostion[(int)_config.attackOffsetType];
        }
    }
}
