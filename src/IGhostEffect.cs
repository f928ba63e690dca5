/*
 * Contract for ghost effects: Use starts one against both camps' roles, and Update advances it for
 * a GhostBattleSkill.
 */
namespace BattleSystem
{
    interface IGhostEffect
    {
        void Use(BattleScene battleScene, BattleSkill skill, BattleRole[] selfRoles, BattleRole[] enemyRoles);
        void Update(BattleScene battleScene, GhostBattleSkill skill);
    }
}
