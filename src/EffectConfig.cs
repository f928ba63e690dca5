using System;

namespace BattleSystem
{
    /// <summary>
    /// 效果配置数据
    /// </summary>
    public class EffectConfig : ConfigData
    {
        public String id;

        /// <summary>
        /// SpreadConfig id.
        /// </summary>
        public String spreadId;

        /// <summary>
        /// ChooseTargetConfig id.
        /// </summary>
        public String chooseTargetId;

        /// <summary>
        /// Frames the effect's attack (or flight) lasts.
        /// </summary>
        public Int32 frame;

        /// <summary>
        /// Frames, counted down from frame, on which damage is dealt; one hit each.
        /// </summary>
        public Int32[] hitFrames;

        public String animation;

        public String[] effectNames;

        public String beHitEffectName;

        public float beHitEffectTime;

        public Int32 beHitPostionIndex;

        public BattleDef.EAOEPostion aoePostions;

        public Boolean isEffectsRotation;

        public String aoeEffectName;

        public float aoeEffectTime;

        public String hitSound;

        public String beHitSound;

        public String startSound;

        public BattleDef.EGhostValueType ghostValueType;

        public float ghostBaseValue;

        public float ghostLevelGrowth;

        public float ghostExponentGrowth;

        public float[] ghostExponentRate;

        /// <summary>
        /// Finds the id in every effect table.
        /// </summary>
        public static EffectConfig GetEffectConfig(string id)
        {
            EffectConfig config = Config.get<MeleeEffectConfig>(id);
            if (config == null)
                config = Config.get<BulletEffectConfig>(id);
            if (config == null)
                config = Config.get<GhostAttackEffectConfig>(id);
            if (config == null)
                config = Config.get<UseBufferEffectConfig>(id);
            if (config == null)
                config = Config.get<GhostUseBufferEffectConfig>(id);
            return config;
        }

        /// <summary>
        /// 构建效果: the effect with its level, spread and target chooser.
        /// </summary>
        public virtual NormalEffect GetEffect(int level, int cultivationLevel, int awakeLevel)
        {
            NormalEffect effect = NewEffect();
            effect.Init(this, level, cultivationLevel, awakeLevel, Config.get<SpreadConfig>(spreadId).GetSpread(), Config.get<ChooseTargetConfig>(chooseTargetId).GetChooseTarget());
            return effect;
        }

        /// <summary>
        /// 创建特效
        /// </summary>
        protected virtual NormalEffect NewEffect()
        {
            return new NormalEffect();
        }
    }
}
