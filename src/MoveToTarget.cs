/*
 * Base mover used by MeleeEffect. It wraps a MoveToTargetConfig supplied through Init, which must
 * run before any property or Move is used, and keeps a frame counter that subclasses count down.
 * Move and MoveBack only reset the counter to the configured frame count, and Move also switches
 * the effect to eState_Move. The update and position methods return neutral values, so a plain
 * instance never moves, never marks the effect Moved and never reports the return finished.
 */
namespace BattleSystem
{
    public class MoveToTarget
    {
        protected MoveToTargetConfig _config;
        /// <summary>
        /// Move and MoveBack share this counter, so one instance handles one movement at a time.
        /// </summary>
        protected int _currentFrame;
        public void Init(MoveToTargetConfig config)
        {
            _config = config;
        }
        public string Animation
        {
            get
            {
                return _config.animation;
            }
        }
        public int Frame
        {
            get
            {
                return _config.frame;
            }
        }
        protected BattleDef.EMoveType MoveType
        {
            get
            {
                return _config.moveType;
            }
        }
        public BattleDef.EMovePostionType MovePostionType
        {
            get
            {
                return _config.movePostionType;
            }
        }
        public string[] EffectNames
        {
            get
            {
                return _config.effectNames;
            }
        }
        public int[] EffectIndexs
        {
            get
            {
                return _config.effectIndexs;
            }
        }
        public bool IsBlur
        {
            get
            {
                return _config.isBlur;
            }
        }
        public string ShakeId
        {
            get
            {
                return _config.shakeId;
            }
        }
        public BattleDef.EHideType HideType
        {
            get
            {
                return _config.hideType;
            }
        }
        public virtual SimpleVector3 GetTargetPostion()
        {
            return SimpleVector3.zero;
        }
        public virtual SimpleVector3 CountTargetPostion(BattleScene battleScene, BattleRole self, BattleRole[] targets)
        {
            return SimpleVector3.zero;
        }
        public virtual void Move(BattleScene battleScene, BattleRole self, BattleRole[] targets, MeleeEffect effect)
        {
            _currentFrame = Frame;
            // Setting eState_Move makes MeleeEffect route later calls to UpdateMove.
            effect.StateType = BattleDef.EEffectStateType.eState_Move;
        }
        public virtual void UpdateMove(BattleScene battleScene, BattleRole self, BattleRole[] targets, MeleeEffect effect)
        {

        }
        public virtual void MoveBack(BattleScene battleScene, BattleRole self)
        {
            _currentFrame = Frame;
        }
        /// <summary>
        /// False means not finished; LineMove returns true on its last frame.
        /// </summary>
        public virtual bool UpdateMoveBack(BattleScene battleScene, BattleRole self)
        {
            return false;
        }
    }
}
