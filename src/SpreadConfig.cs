using System;

namespace BattleSystem
{
    /// <summary>
    /// 扩散配置数据
    /// </summary>
    public class SpreadConfig : ConfigData
    {
        /// <summary>
        /// 对象唯一id
        /// </summary>
        public String id;

        /// <summary>
        /// 动作帧
        /// </summary>
        public Int32 frame;
        
        /// <summary>
        /// 子弹帧
        /// </summary>
        public Int32[] bulletFrames;
        
        /// <summary>
        /// 动作名称
        /// </summary>
        public String animation;

        /// <summary>
        /// 特效号
        /// </summary>
        public Int32[] effectIndexs;

        /// <summary>
        /// 特效名称 
        /// </summary>
        public String[] effectNames;

        /// <summary>
        /// 开始扩散的Sound资源
        /// </summary>
        public String startSound;

        /// <summary>
        /// 执行扩散范围的Sound资源
        /// </summary>
        public String AOESound;

        /// <summary>
        /// 是否对被扩散角色执行位移和技能
        /// </summary>
        public Boolean isSpreadedMoveEffect;
        
        /// <summary>
        /// 是否添加自身
        /// </summary>
        public Boolean isAddSelf;

        /// <summary>
        /// 抖动Id
        /// </summary>
        public String shakeId;

        /// <summary>
        /// 隐身类型
        /// </summary>
        public BattleDef.EHideType hideType;

        /// <summary>
        /// 隐藏武器
        /// </summary>
        public BattleDef.EHideWeaponType hideWeaponType;

        /// <summary>
        /// 构建NormalSpread
        /// </summary>
        public NormalSpread GetSpread()
        {
            // A new NormalSpread is built on every call, so callers never share one instance.
            NormalSpread spread = new NormalSpread();
            // Init runs before the spread is returned, so callers always receive it already
            // configured from these fields.
            spread.Init(this);
            return spread;
        }
    }
}
