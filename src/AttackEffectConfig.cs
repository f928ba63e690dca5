using System;

namespace BattleSystem
{
    /// <summary>
    /// 攻击效果配置数据. The level-indexed arrays are read at the cultivation or awake level, the
    /// last entry standing for higher levels.
    /// </summary>
    public class AttackEffectConfig : EffectConfig
    {
        public BattleDef.EHurtType hurtType;

        public Int32[] addAttackValue;

        public float[] addAttackRate;

        public Int32[] addHurtValue;

        public Int32[] addAwakeAttackValue;

        public float[] addAwakeAttackRate;

        public Int32[] addAwakeHurtValue;

        public String shakeId;

        public String[] hitShakeId;

        public String hitEffectName;

        public float hitEffectTime;

        public Int32 hitPostionIndex;

        public BattleDef.EAOEPostion hitAoePostions;

        public Boolean isHitAoeEffectRotation;

        public String hitAoeEffectName;

        public float hitAoeEffectTime;
    }
}
