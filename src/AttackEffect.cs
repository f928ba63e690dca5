/*
 * Holds the per-target damage state and the config-driven values for an attack effect that lands
 * as one or more hits. Each config accessor casts `_config` to `AttackEffectConfig` on every read,
 * so an effect of this type must be initialised with that config type. The cultivation and
 * awakening bonuses are read from per-level arrays through `GetValue`, and the `AddAll*`
 * properties add the two sources together. The protected arrays are indexed by target position.
 * Subclasses allocate and fill them while hits land.
 */
namespace BattleSystem {
    public class AttackEffect:NormalEffect {
        /// <summary>
        /// Position of the next attack in the sequence. `BulletEffect` resets it to 0 when targets
        /// are chosen and increments it after each volley of bullets.
        /// </summary>
        protected int _attackIndex;
        /// <summary>
        /// Number of hits the initial damage is divided over. `BulletEffect` sets it to the number
        /// of bullet frames in the spread.
        /// </summary>
        protected int _attackNums;
        /// <summary>
        /// Indexed like the targets array. It is fixed when the first hit is resolved and is
        /// divided by `_attackNums` to get the damage of each hit.
        /// </summary>
        protected float[] _initAttackHurt; //原始攻击伤害
        /// <summary>
        /// Indexed like the targets array. Each landed hit subtracts the damage it dealt, and this
        /// caps later hits so they cannot take more than what is left.
        /// </summary>
        protected float[] _attackHurt; // 要被扣除的伤害
        /// <summary>
        /// Per-target hit result. It is decided once, on the first hit, and reused for every later
        /// hit on that target.
        /// </summary>
        protected bool[] _hits;
        /// <summary>
        /// Per-target critical flag, decided together with the hit result.
        /// </summary>
        protected bool[] _critical;
        
        /// <summary>
        /// This is the damage category that targets receive in `ReduceHurt` when their damage is
        /// reduced.
        /// </summary>
        public BattleDef.EHurtType HurtType {
            get { 
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hurtType; 
            }
        }

        public int AddAllAttackValue {
            get { return AddCultivationAttackValue +AddAwakeAttackValue; }
        }

        public float AddAllAttackRate {
            get { return AddCultivationAttackRate+ AddAwakeAttackRate; }
        }

        public int AddAllHurtValue {
            get { return AddCultivationHurtValue + AddAwakeHurtValue; }
        }
        
        //修炼加成伤害
        public int AddCultivationAttackValue {
            // The value is looked up at `_cultivationLevel`. For example, `addAttackValue`
            // {5,10,20} gives 10 at level 1, and 20 at level 2 or any higher level.
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return GetValue(attackEffectConfig.addAttackValue,_cultivationLevel);
            }
        }

        public float AddCultivationAttackRate {
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return GetValue(attackEffectConfig.addAttackRate,_cultivationLevel);
            }
        }

        public int AddCultivationHurtValue {
            get { 
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return GetValue(attackEffectConfig.addHurtValue,_cultivationLevel);
            }
        }

        //觉醒加成伤害
        public int AddAwakeAttackValue {
            // The value is looked up at `_awakeLevel` and clamps to the last array entry in the
            // same way as the cultivation bonuses.
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return GetValue(attackEffectConfig.addAwakeAttackValue, _awakeLevel);
            }
        }

        public float AddAwakeAttackRate {
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return GetValue(attackEffectConfig.addAwakeAttackRate, _awakeLevel);
            }
        }

        public int AddAwakeHurtValue {
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return GetValue(attackEffectConfig.addAwakeHurtValue, _awakeLevel);
            }
        }

        public int AttackNums {
            get { return _attackNums; }
        }

        public string ShakeId {
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.shakeId;
            }
        }

        public string[] HitShakeId {
            get { 
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hitShakeId; 
            }
        }
        public int AttackIndex {
            get { return _attackIndex; }
        }

        public string HitEffectName {
            get { 
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hitEffectName; 
            }
        }

        public float HitEffectTime {
            get { 
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hitEffectTime; 
            }
        }

        public int HitPostionIndex {
            get { 
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hitPostionIndex; 
            }
        }
        public BattleDef.EAOEPostion HitAoePostions {
            get { 
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hitAoePostions;
            }
        }
        
        public bool IsHitAoeEffectRotation {
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.isHitAoeEffectRotation;
            }
        }
        
        public string HitAoeEffectName {
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hitAoeEffectName;
            }
        }
        
        public float HitAoeEffectTime {
            get {
                AttackEffectConfig attackEffectConfig = _config as AttackEffectConfig;
                return attackEffectConfig.hitAoeEffectTime;
            }
        }

        /// <summary>
        /// Returns false as soon as any target was hit. It returns true when every entry is false,
        /// and also when the array is empty.
        /// </summary>
        protected bool IsAllDodge(bool[] _hits) {
            for (int i = 0; i < _hits.Length; i++) {
                if (_hits[i]) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gives 0 when the array is null or empty. A level past the end reuses the last entry, so
        /// {0.1,0.2} at level 5 gives 0.2.
        /// </summary>
        private float GetValue(float[] valueArray,int level) {
            if (valueArray != null && valueArray.Length >= 1) {
                if (level < valueArray.Length) {
                    return valueArray[level];
                } else {
                    return valueArray[valueArray.Length-1];
                }
            }
            return 0;
        }

        /// <summary>
        /// Integer twin of the float lookup above, with the same rules: 0 for a null or empty
        /// array, and clamping to the last entry.
        /// </summary>
        private int GetValue(int[] valueArray, int level) {
            if (valueArray != null && valueArray.Length >= 1) {
                if (level < valueArray.Length) {
                    return valueArray[level];
                } else {
                    return valueArray[valueArray.Length-1];
                }
            }
            return 0;
        }
    }

}
