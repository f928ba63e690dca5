using System;


namespace BattleSystem
{
    /// <summary>
    /// 位移配置数据
    /// </summary>
    public class MoveToTargetConfig : ConfigData
    {
        /// <summary>
        /// 对象唯一id
        /// </summary>
        public String id;

        /// <summary>
        /// 位移类型：冲上去、跳上去等
        /// </summary>
        public BattleDef.EMoveType moveType;

        /// <summary>
        /// 位移方式：直线、抛物线等
        /// </summary>
        public BattleDef.EMoveToTargetType moveToTargetType;

        /// <summary>
        /// 位移位置：追击（目标位置）、随意、固定位置
        /// </summary>
        public BattleDef.EMovePostionType movePostionType;

        /// <summary>
        /// 追击位置类型
        /// </summary>
        public BattleDef.EAttackOffsetType attackOffsetType;

        /// <summary>
        /// 动作帧
        /// </summary>
        public Int32 frame;

        /// <summary>
        /// 动作名称
        /// </summary>
        public String animation;

        /// <summary>
        /// 特效顺序
        /// </summary>
        public Int32[] effectIndexs;

        /// <summary>
        /// 特效名称
        /// </summary>
        public String[] effectNames;

        /// <summary>
        /// 拖尾效果
        /// </summary>
        public Boolean isBlur;

        /// <summary>
        /// 抖动Id
        /// </summary>
        public String shakeId;

        /// <summary>
        /// 隐身类型
        /// </summary>
        public BattleDef.EHideType hideType;

        /// <summary>
        /// 构建MoveToTarget
        /// </summary>
        public MoveToTarget NewMoveToTarget()
        {
            MoveToTarget moveToTarget = null;
            // Only the line type gets a LineMove; every other value, including any not listed,
            // falls back to the base MoveToTarget.
            switch (moveToTargetType)
            {
                case BattleDef.EMoveToTargetType.eMoveToTarget_Line:
                    moveToTarget = new LineMove();
                    break;
                default:
                    moveToTarget = new MoveToTarget();
                    break;
            }
            // Init receives this config, so the returned object is already set up from these
            // fields when the caller gets it.
            moveToTarget.Init(this);
            return moveToTarget;
        }
    }
}
