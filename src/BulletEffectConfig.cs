using System;

namespace BattleSystem
{
    /// <summary>
    /// 子弹效果配置数据
    /// </summary>
    public class BulletEffectConfig : AttackEffectConfig
    {
        /// <summary>
        /// Frames, counted down from frame, on which each volley's bullets reach their targets.
        /// </summary>
        public Int32[] bulletHitFrame;

        public Int32[] bulletPostionIndexs;

        public String moveSound;

        public String AOESound;

        public String bulletShakeId;

        public Boolean isShowSingle;

        protected override NormalEffect NewEffect()
        {
            return new BulletEffect();
        }
    }
}
