/*
 * Runs a projectile attack as a set of countdown bullets, one per target per volley. `Effect` is
 * called once per frame. In the target-chosen state it sizes the per-target arrays and starts the
 * spread, which moves the state to spread. While spreading, it advances the spread and adds a
 * volley whenever the spread reports one. On every call, all live bullets tick. Their impact frame
 * fires visual hit events, and their damage frame applies damage. The first bullet to land on a
 * target decides hit, damage and critical for that target, and the total is then split evenly over
 * all bullets. Once the state is `eState_Spreaded` and the bullets are done, the effect becomes
 * attacked and reports the skill as used.
 */
using System.Collections.Generic;


namespace BattleSystem {

    public class Bullet {
        /// <summary>
        /// Counts down toward 0. Both trigger frames are values of this countdown, not elapsed
        /// frames.
        /// </summary>
        private int _currentFrame;
        private int _hitFrame;
        private int _bulletHitFrame;
        private BattleRole _target;
        private int _attackIndex;//该子弹是第几颗子弹

        public int CurrentFrame {
            get { return _currentFrame; }
        }

        public int BulletHitFrame {
            get { return _bulletHitFrame; }
        }


        public int AttackIndex {
            get { return _attackIndex; }
        }

        public BattleRole Target {
            get { return _target; }
        }

        /// <summary>
        /// Example: with `Init(30,10,12,...)`, `Update` brings the count to 29, 28 and so on.
        /// `IsMove` holds down to 13, `IsBulletHit` is true at 12, `IsHit` at 10, and `IsEnd` at 0.
        /// The starting value 30 itself is never tested, because callers decrement before checking.
        /// </summary>
        public void Init(int frame,int hitFrame,int bulletHitFrame, BattleRole target,int attackIndex) {
            _currentFrame = frame;
            _hitFrame = hitFrame;
            _bulletHitFrame = bulletHitFrame;
            _target = target;
            _attackIndex = attackIndex;
        }

        public void Update() {
            _currentFrame--;
        }

        public bool IsMove() {
            return _currentFrame > _bulletHitFrame;
        }

        public bool IsBulletHit() {
            return _currentFrame == _bulletHitFrame;
        }

        public bool IsHit() {
            return _currentFrame == _hitFrame;
        }

        public bool IsEnd() {
            return _currentFrame <= 0;
        }
    }

    public class BulletEffect:AttackEffect {
        /// <summary>
        /// The outer index matches the position of the target in `_battleParams.Targets` and in the
        /// per-target arrays. The inner list holds the bullets fired at that target, in firing
        /// order.
        /// </summary>
        private List<List<Bullet>> _bulletList;

        public string MoveSound {
            get { 
                BulletEffectConfig bulletEffectConfig = _config as BulletEffectConfig;
                return bulletEffectConfig.moveSound; }
        }

        public string AOESound {
            get {
                BulletEffectConfig bulletEffectConfig = _config as BulletEffectConfig;
                return bulletEffectConfig.AOESound; 
            }
        }

        public int[] BulletPostionIndexs {
            get { 
                BulletEffectConfig bulletEffectConfig = _config as BulletEffectConfig;
                return bulletEffectConfig.bulletPostionIndexs; }
        }

        /// <summary>
        /// Impact frames per attack index. When there are more bullets than entries, the last entry
        /// is reused.
        /// </summary>
        public int[] BulletHitFrame {
            get {
                BulletEffectConfig bulletEffectConfig = _config as BulletEffectConfig;
                return bulletEffectConfig.bulletHitFrame; 
            }
        }

        public string BulletShakeId {
            get {
                BulletEffectConfig bulletEffectConfig = _config as BulletEffectConfig;
                return bulletEffectConfig.bulletShakeId; 
            }
        }

        public bool IsShowSingle {
            get {
                BulletEffectConfig bulletEffectConfig = _config as BulletEffectConfig;
                return bulletEffectConfig.isShowSingle;
            }
        }

        /// <summary>
        /// `base.Effect` can choose targets and move the state to target-chosen within this same
        /// call, so setup can follow immediately.
        /// </summary>
        public override void Effect(BattleScene battleScene,BattleSkill skill,BattleRole self) {
            base.Effect(battleScene,skill,self);
            if (_stateType == BattleDef.EEffectStateType.eState_ChooseTargeted) {
                // `Spread` aims from `self` toward `Targets[0]`, so the targets array must hold at
                // least one role here.
                BattleRole[] targets = _battleParams.Targets;
                _attackIndex = 0;
                // Makes the damage split match the number of bullets the spread will fire.
                _attackNums = _spread.BulletFrames.Length;
                // Cleared so that the first landed bullet of this use grants anger exactly once.
                _isAddAnger = false;
                Spread(battleScene,self);
                _bulletList = new List<List<Bullet>>(targets.Length);
                for (int i =0;i<targets.Length ;i++) {
                    _bulletList.Add(new List<Bullet>());
                }
                _attackHurt = new float[targets.Length];
                _initAttackHurt = new float[targets.Length];
                _hits = new bool[targets.Length];
                _critical = new bool[targets.Length];
            } else if (_stateType == BattleDef.EEffectStateType.eState_Spread) {
                UpdateSpread(battleScene,self);
                if (IsBulletSpread(battleScene)) {
                    AddBullet(_battleParams.Targets,self);
                }
            }
            // Runs on every call, so bullets already in flight keep ticking whatever the state is.
            UpdateBullet(battleScene,skill,self);
        }

        /// <summary>
        /// Creates one bullet per target for the current attack index. All bullets in a volley
        /// start their countdown from `Frame`. The volley is announced in a single
        /// `eRole_AddBullet` event, and the index then advances.
        /// </summary>
        private void AddBullet(BattleRole[] targets,BattleRole self) {
            Bullet b = null;
            List<Bullet> bullets = new List<Bullet>();
            int frame = 0;
            int bulletHitFrame = 0;
            int index = 0;
            for (int i=0;i<targets.Length;i++) {
                b = new Bullet();
                // Clamps to the last configured damage frame. For example, `hitFrames` {20,15}
                // with `_attackIndex` 3 uses 15.
                index = _attackIndex >= _config.hitFrames.Length ? _config.hitFrames.Length - 1 : _attackIndex;
                frame = _config.hitFrames[index];
                index = _attackIndex >= BulletHitFrame.Length ? BulletHitFrame.Length - 1 : _attackIndex;
                bulletHitFrame = BulletHitFrame[index];
                b.Init(Frame,frame,bulletHitFrame,targets[i],_attackIndex);
                _bulletList[i].Add(b);
                bullets.Add(b);
            }
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_AddBullet, self,this, targets,bullets.ToArray());
            _attackIndex++;
        }

        /// <summary>
        /// Ticks every bullet that has not ended. Ended bullets stay in the lists but are skipped.
        /// At most one `BulletMove` event is sent per call, however many bullets are still moving.
        /// </summary>
        private void UpdateBullet(BattleScene battleScene,BattleSkill skill,BattleRole self) {
            if (_bulletList != null) {
                Bullet bullet = null;
                bool isDone = true;
                bool isMove = false;
                for (int i=0;i<_bulletList.Count;i++) {
                    for (int j = 0; j < _bulletList[i].Count; j++) {
                        bullet = _bulletList[i][j];
                        if (!bullet.IsEnd()) {
                            isDone = false;
                            bullet.Update();
                            if (bullet.IsMove()) {
                                isMove = true;
                            }
                            // When the impact frame and the damage frame are equal, the visual hit
                            // is dispatched before the damage is applied.
                            if (bullet.IsBulletHit()) {
                                BulletHit(battleScene,self,bullet);
                            }
                            if (bullet.IsHit()) {
                                // `i` is the target index, which `Hit` uses to reach the
                                // per-target arrays.
                                Hit(battleScene, self, skill, bullet, i);
                            }
                            if (bullet.IsEnd()) {
                                isDone = true;
                            }
                        }
                    }
                }
                if (isMove) {
                    BulletMove(battleScene,self);
                }
                // Completion waits for `eState_Spreaded`, so bullets ending while the spread is
                // still firing do not finish the effect.
                if (isDone && _stateType == BattleDef.EEffectStateType.eState_Spreaded) {
                    _stateType = BattleDef.EEffectStateType.eState_Attacked;
                    battleScene.DispatchEvent(BattleEventDef.ESceneEvent.eScene_UsedSkill, battleScene, self, skill, this);
                }
            }
        }

        private void BulletMove(BattleScene battleScene,BattleRole self) {
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_BulletMove,battleScene, self,this);
        }

        /// <summary>
        /// Only dispatches the shooter's hit event and the target's be-hit event. No damage is
        /// dealt here.
        /// </summary>
        private void BulletHit(BattleScene battleScene,BattleRole self,Bullet bullet) {
            //收到子弹后调用子弹打在敌人身上表现
            self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_Hit, self, this, bullet);
            bullet.Target.DispatchEvent(BattleEventDef.ERoleEvent.eRole_BeHit,bullet.Target, self, this, bullet);
        }

        /// <summary>
        /// The bullet with index 0 resolves anger, hit, damage and critical for its target. Self
        /// anger is added once per use unless `CheckControl(AddActiveAnger)` reports true. Every
        /// bullet then applies its share, using the hit result from that first bullet.
        /// </summary>
        private void Hit(BattleScene battleScene, BattleRole self, BattleSkill skill, Bullet bullet,int targetIndex) {
            if (bullet.AttackIndex == 0) { //打中第一颗子弹时，计算伤害、暴击、怒气
                if (!_isAddAnger) {
                    _isAddAnger = true;
                    if (!self.CheckControl(BattleDef.EControlType.AddActiveAnger)) {
                        self.IncrAnger(skill.SelfAddAnger, false);
                    }
                }
                //攻击判定
                _hits[targetIndex] = BattleCalculate.IsHit(battleScene, self, bullet.Target);
                if (_hits[targetIndex]) {
                    //伤害
                    _attackHurt[targetIndex] = BattleCalculate.AttackHurt(battleScene, skill, this, self, bullet.Target);
                    //暴击
                    _critical[targetIndex] = BattleCalculate.IsCritical(battleScene, self, bullet.Target);
                    if (_critical[targetIndex]) {
                        // A critical multiplies the whole stored damage, so the bonus is spread
                        // over all bullets rather than given to the first one.
                        _attackHurt[targetIndex] = _attackHurt[targetIndex] * BattleCalculate.CRITICAL_HURT_RATE;
                    }
                    if (!bullet.Target.CheckControl(BattleDef.EControlType.AbsoluteDefense) && !bullet.Target.CheckControl(BattleDef.EControlType.AddPassivityAnger)) {
                        bullet.Target.IncrAnger(skill.TargetAddAnger,false);// 打中了，就加怒气
                    }
                    _initAttackHurt[targetIndex] = _attackHurt[targetIndex];
                }
            }
            if (_hits[targetIndex]) {
                // Example: an initial damage of 100 over 3 bullets gives 33.3, which the ceiling
                // makes 34. The remaining damage goes 100 → 66 → 32, and the third bullet is
                // capped to 32, for a total of exactly 100. With an initial damage of 0, the floor
                // of 1 is then capped back to 0.
                float attackHurt = _initAttackHurt[targetIndex] / (_attackNums * 1f);
                attackHurt = (float)System.Math.Ceiling(attackHurt);
                attackHurt = System.Math.Max(1, attackHurt);
                if (attackHurt > _attackHurt[targetIndex]) {
                    attackHurt = _attackHurt[targetIndex];
                }
                // `ReduceHurt` and the shield time-out still run even when absolute defense has
                // zeroed the damage.
                if (bullet.Target.CheckControl(BattleDef.EControlType.AbsoluteDefense)) {
                    attackHurt = 0;
                }
                bullet.Target.ReduceHurt(HurtType,ref attackHurt);
                bullet.Target.RemoveTimeOutShield();
                // Damage is capped at current HP, so AllHurt and _battleParams.Hurt count only HP
                // actually removed.
                if (attackHurt > bullet.Target.HP) {
                    attackHurt = bullet.Target.HP;
                }
                // Only the damage actually applied, after reduction and the HP cap, is subtracted,
                // so reductions leave more damage for later bullets.
                _attackHurt[targetIndex] -= attackHurt;
                //计算总伤害
                _battleParams.Hurt += (int)attackHurt;
                self.AllHurt += (int)attackHurt;
                self.DispatchEvent(BattleEventDef.ERoleEvent.eRole_AttackHurt,self, this, new BattleRole[] { bullet.Target });
                // Only the first bullet shows as a critical, even though every bullet carries the
                // increased damage.
                bullet.Target.DecrHP((int)attackHurt,_critical[targetIndex] && bullet.AttackIndex == 0,this);
                if (bullet.AttackIndex == _spread.BulletFrames.Length-1) { //当打中玩家最后一个子弹，移除怠惰控制类Buffer,并且使用受击类Buffer
                    bullet.Target.RemoveLethargyControl();
                    bullet.Target.UseBuffer(battleScene, BattleDef.EBufferUseTimeType.BeHit, skill,self);
                }
            } else { //如果闪避了
                // Sent for every bullet aimed at a target that dodged the first bullet.
                bullet.Target.DispatchEvent(BattleEventDef.ERoleEvent.eRole_Dodge, self, bullet.Target);
            }
        }
    }
}
