using System;

namespace BattleSystem
{
    /// <summary>
    /// 选择目标配置数据
    /// </summary>
    public class ChooseTargetConfig : ConfigData
    {
        public String id;

        public BattleDef.EChooseTargetType chooseTargetType;

        public BattleDef.EChooseType chooseType;

        /// <summary>
        /// How many targets at most; 0 for all.
        /// </summary>
        public Int32 targetNums;

        /// <summary>
        /// For eChoose_PreTargets: the index of the earlier effect whose targets are chosen from.
        /// </summary>
        public Int32 preTargetsIndex;

        /// <summary>
        /// For eChoose_PreTargets: how the earlier targets are chosen from.
        /// </summary>
        public BattleDef.EChooseType preTargetChooseType;

        /// <summary>
        /// 构建ChooseTarget
        /// </summary>
        public ChooseTarget GetChooseTarget()
        {
            ChooseTarget chooseTarget = new ChooseTarget();
            chooseTarget.Init(this);
            return chooseTarget;
        }
    }
}
