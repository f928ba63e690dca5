using System;

namespace BattleSystem
{
    /// <summary>
    /// 阵型配置数据: the six slot positions of each side, keyed by the formation type's number.
    /// </summary>
    public class FormationConfig : ConfigData
    {
        public String id;

        /// <summary>
        /// Positions (x, y, z) of the attackers' six slots.
        /// </summary>
        public float[][] points1;

        /// <summary>
        /// Positions (x, y, z) of the defenders' six slots.
        /// </summary>
        public float[][] points2;
    }
}
