/*
 * Times a skill's spread phase from a SpreadConfig. Init must run first, because every config
 * property reads _config. Spread loads a countdown of Frame ticks, stores the offset and raises
 * eRole_Spread. Each UpdateSpread call then takes one tick, and when the count reaches zero it
 * marks the effect eState_Spreaded and raises eRole_Spreaded. IsBulletSpread reports whether the
 * remaining count lands on a configured bullet frame.
 */
namespace BattleSystem
{
    public class NormalSpread
    {
        protected SpreadConfig _config;
        protected int _currentFrame;
        protected SimpleVector3 _spreadSetOff;

        public void Init(SpreadConfig config)
        {
            _config = config;
        }

        #region Config提供的属性
        public string ID { get { return _config.id; } }
        public SimpleVector3 SpreadSetOff { get { return _spreadSetOff; } }
        public string Animation { get { return _config.animation; } }
        public string[] EffectNames { get { return _config.effectNames; } }
        public int[] EffectIndexs { get { return _config.effectIndexs; } }
        public int Frame { get { return _config.frame; } }
        public string StartSound { get { return _config.startSound; } }
        public string AOESound { get { return _config.AOESound; } }
        public int[] BulletFrames { get { return _config.bulletFrames; } }
        public bool IsSpeadedMoveEffect { get { return _config.isSpreadedMoveEffect; } }
        public bool IsAddSelf { get { return _config.isAddSelf; } }
        public string ShakeId { get { return _config.shakeId; } }
        public BattleDef.EHideType HideType { get { return _config.hideType; } }
        public BattleDef.EHideWeaponType HideWeaponType { get { return _config.hideWeaponType; } }
        #endregion

        public void Spread(BattleScene battleScene, BattleRole self, SimpleVector3 _SpreadSetOff)
        {
            _currentFrame = Frame;
            _spreadSetOff = _SpreadSetOff;
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_Spread, self, this);
        }

        public void UpdateSpread(BattleScene battleScene, BattleRole self, NormalEffect effect)
        {
            // With Frame 3, the third call brings the count to 0 and fires the event. A Frame of 0
            // or less fires on the first call.
            _currentFrame--;
            if (_currentFrame <= 0)
            {
                effect.StateType = BattleDef.EEffectStateType.eState_Spreaded;
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_Spreaded, self, this);
            }
        }

        /// <summary>
        /// Bullet frames are matched against the remaining count, not the elapsed count. With Frame
        /// 10 and bulletFrames {4}, this returns true after six updates, and it returns true at any
        /// moment when frame is 0.
        /// </summary>
        public bool IsBulletSpread(BattleScene battleScene)
        {
            if (_config.frame == 0)
                return true;
            for (int i = 0; i < _config.bulletFrames.Length; i++)
            {
                if (_currentFrame == _config.bulletFrames[i])
                    return true;
            }
            return false;
        }
    }
}
