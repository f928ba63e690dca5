/*
 * Decides whether an incoming buffer is blocked by this one by matching its kind against the lists
 * in the immune config. An attribute-change buffer is matched by its attribute change type and a
 * control buffer by its control type. A buffer of any other kind is never blocked.
 */
namespace BattleSystem
{
    /// <summary>
    /// 免疫Buffer。
    /// </summary>
    public class ImmuneBuffer : Buffer
    {
        public ImmuneBuffer(BattleSkill skill, BufferConfig config) : base(skill, config)
        {

        }

        /// <summary>
        /// 检查免疫。
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public bool CheckImmune(Buffer buffer)
        {
            bool canImmune = false;
            // The config is read as ImmuneBufferConfig, and both type lists are looked up on it.
            ImmuneBufferConfig immuneConfig = _config as ImmuneBufferConfig;

            //免疫属性
            if (buffer is AttributeChangeBuffer)
            {
                AttributeChangeBuffer attributeChangeBuffer = buffer as AttributeChangeBuffer;
                foreach (BattleDef.EBufferAttributeChangeType type in immuneConfig.immuneAttributeChangeTypes)
                {
                    if (type == attributeChangeBuffer.AttributeChangeType)
                    {
                        canImmune = true;
                        break;
                    }
                }
            }

            //免疫控制
            if (!canImmune && buffer is Control)
            {
                // Reached only when the attribute check found no match.
                Control controlBuffer = buffer as Control;
                foreach (BattleDef.EControlType type in immuneConfig.immuneControlTypes)
                {
                    if (type == controlBuffer.ControlType)
                    {
                        canImmune = true;
                        break;
                    }
                }
            }

            return canImmune;
        }
    }
}
