using System;

namespace BattleSystem
{
    /// <summary>
    /// 使用Buffer的效果
    /// </summary>
    public class UseBufferEffectConfig : AttackEffectConfig
    {
        /// <summary>
        /// 成功概率万分比最大10000
        /// </summary>
        public Int32 successProb;

        /// <summary>
        /// BufferId
        /// </summary>
        public Int32[] bufferIds;

        /// <summary>
        /// Buffer产生晃动
        /// </summary>
        public String bufferShakeId;

        /// <summary>
        /// Buffer飞行时使用哪个点故事弹道效果
        /// </summary>
        public Int32 bulletPostionIndex;

        /// <summary>
        /// Buffer飞行结束
        /// </summary>
        public Int32 bulletHitFrame;

        /// <summary>
        /// 弹道类型,分为所有人飞行、所有人同时飞行两种类型
        /// </summary>
        public BattleDef.EBufferBulletType bulletType;

        /// <summary>
        /// 创建特效
        /// </summary>
        protected override NormalEffect NewEffect()
        {
            // Subclasses override this to swap the created effect while keeping these fields, as
            // the ghost variant does.
            return new UseBufferEffect();
        }
    }
}
