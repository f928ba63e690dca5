using System;

namespace BattleSystem
{
    /// <summary>
    /// Buffer配置数据, the fields every buffer table shares.
    /// </summary>
    public class BufferConfig : ConfigData
    {
        public String id;

        public BattleDef.EBufferType bufferType;

        public BattleDef.EBufferDebufferType bufferDebufferType;

        /// <summary>
        /// Rounds the buffer lasts; each tick at roundTimeType takes one off.
        /// </summary>
        public Int32 round;

        public BattleDef.EBufferRoundTimeType roundTimeType;

        /// <summary>
        /// When the buffer acts.
        /// </summary>
        public BattleDef.EBufferUseTimeType useTimeType;

        /// <summary>
        /// Buffers with the same accumulation id do not stack.
        /// </summary>
        public Int32 accumulationId;

        public Boolean isAccumulationSelf;

        public BattleDef.EBufferAttributeType attributeType;

        public BattleDef.EBufferValueType valueType;

        /// <summary>
        /// The value per buffer level; the last entry stands for higher levels.
        /// </summary>
        public float[] values;

        public float hurtRate;

        public BattleDef.EGhostValueType ghostValueType;

        public float ghostBaseValue;

        public float ghostLevelGrowth;

        public float ghostExponentGrowth;

        public float[] ghostExponentRate;

        public String hitEffectName;

        public Int32 hitPostion;

        public float hitTime;

        public BattleDef.EBufferIconType iconType;

        public String titleBufferEffect;

        public Int32 titleBufferPriority;

        public String bufferEffect;

        public Int32 bufferPostion;

        /// <summary>
        /// Finds the id in every buffer table.
        /// </summary>
        public static BufferConfig GetBufferConfig(string id)
        {
            BufferConfig config = Config.get<AttributeAdditionBufferConfig>(id);
            if (config == null)
                config = Config.get<AttributeChangeBufferConfig>(id);
            if (config == null)
                config = Config.get<ControlConfig>(id);
            if (config == null)
                config = Config.get<RemoveBufferBufferConfig>(id);
            if (config == null)
                config = Config.get<ShieldBufferConfig>(id);
            if (config == null)
                config = Config.get<TurnBladeBufferConfig>(id);
            if (config == null)
                config = Config.get<TurnControlBufferConfig>(id);
            if (config == null)
                config = Config.get<ImmuneBufferConfig>(id);
            return config;
        }

        /// <summary>
        /// 新建buffer
        /// </summary>
        public virtual Buffer NewBuffer(BattleSkill skill)
        {
            return new Buffer(skill, this);
        }

        /// <summary>
        /// A buffer given by no skill, such as a perpetual one.
        /// </summary>
        public Buffer NewBuffer()
        {
            return NewBuffer(null);
        }
    }
}
