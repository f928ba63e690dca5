namespace BattleSystem
{
    /// <summary>
    /// 抖动摄像机配置数据
    /// </summary>
    public class ShakeCameraConfig : ConfigData
    {
        /// <summary>
        /// ID
        /// </summary>
        public string id;
        
        /// <summary>
        /// 强度(x、y)
        /// </summary>
        public float[] magnitude;
        
        /// <summary>
        /// 时间
        /// </summary>
        public float time;
        
        /// <summary>
        /// 频率
        /// </summary>
        public float interval;
        
        /// <summary>
        /// 是否暴击
        /// </summary>
        public bool isCritical;
    }
}
