using System;

namespace BattleSystem
{
    /// <summary>
    /// 角色配置数据
    /// </summary>
    public class BattleRoleConfig : ConfigData
    {
        public String id;

        public float deathTime;

        public float hurtTime;

        /// <summary>
        /// Offset (x, y, z) of the point where the role is hit.
        /// </summary>
        public float[] hurtPostion1;

        /// <summary>
        /// The role's two attack offsets (x, y, z), indexed by EAttackOffsetType.
        /// </summary>
        public float[][] hurtPostion2;

        /// <summary>
        /// ShapeChangeSkillConfig id; empty or "0" for none.
        /// </summary>
        public String shapeChangeSkillId;

        /// <summary>
        /// The user level from which the transformation may be used.
        /// </summary>
        public Int32 shapeChangeSkillOpenLevel;

        /// <summary>
        /// BattleRoleAIConfig id of a defender's AI; empty for none.
        /// </summary>
        public String AIconfigID;
    }
}
