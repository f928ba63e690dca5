/*
 * Effect config that keeps every UseBufferEffectConfig setting but builds a GhostUseBufferEffect.
 */
namespace BattleSystem
{
    /// <summary>
    /// 幽灵使用Buffer的效果
    /// </summary>
    public class GhostUseBufferEffectConfig : UseBufferEffectConfig
    {
        /// <summary>
        /// 创建特效
        /// </summary>
        protected override NormalEffect NewEffect()
        {
            return new GhostUseBufferEffect();
        }
    }
}
