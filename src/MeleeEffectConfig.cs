using System;

namespace BattleSystem
{
    /// <summary>
    /// 近战效果配置数据
    /// </summary>
    public class MeleeEffectConfig : AttackEffectConfig
    {
        /// <summary>
        /// MoveToTargetConfig id of the move to the target.
        /// </summary>
        public String moveToTargetId;

        /// <summary>
        /// MoveToTargetConfig id of the walk back.
        /// </summary>
        public String moveBackId;

        /// <summary>
        /// Frames, counted down from frame, that only show a hit.
        /// </summary>
        public Int32[] attackFrames;

        public String[] attackEffectNames;

        public Int32[] attackEffectIndexs;

        public String AOESound;

        public String[] bulletEffectNames;

        public BattleDef.EHideType hideType;

        public override NormalEffect GetEffect(int level, int cultivationLevel, int awakeLevel)
        {
            MeleeEffect effect = base.GetEffect(level, cultivationLevel, awakeLevel) as MeleeEffect;
            effect.Init(Config.get<MoveToTargetConfig>(moveToTargetId).NewMoveToTarget(), Config.get<MoveToTargetConfig>(moveBackId).NewMoveToTarget());
            return effect;
        }

        protected override NormalEffect NewEffect()
        {
            return new MeleeEffect();
        }
    }
}
