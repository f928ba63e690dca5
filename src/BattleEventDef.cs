/*
 * Declares the event ids that roles and the scene dispatch, as two plain enums with no values or
 * logic of their own.
 */
namespace BattleSystem
{
    /// <summary>
    /// Events the roles and the scene dispatch for the game's view.
    /// </summary>
    public class BattleEventDef
    {
        /// <summary>
        /// The 28 role events are in alphabetical order with implicit values counting up from 0, so
        /// inserting a member renumbers every later one wherever these numbers are stored or
        /// compared.
        /// </summary>
        public enum ERoleEvent
        {
            eRole_AddBuffer,
            eRole_AddBullet,
            eRole_Attack,
            eRole_AttackHit,
            eRole_AttackHurt,
            eRole_BeHit,
            eRole_BulletMove,
            eRole_Death,
            eRole_DecrAnger,
            eRole_DecrHP,
            eRole_Dodge,
            eRole_Hit,
            eRole_Immune,
            eRole_IncrAnger,
            eRole_IncrHP,
            eRole_Move,
            eRole_MoveBack,
            eRole_MoveBackEnd,
            eRole_MoveBackStart,
            eRole_MoveEnd,
            eRole_MoveStart,
            eRole_RemoveBuffer,
            eRole_ResetHP,
            eRole_Spread,
            eRole_Spreaded,
            eRole_UseBuffer,
            eRole_UseSkill,
            eRole_UsedSkill,
        }

        /// <summary>
        /// The 14 scene events follow the same rule: alphabetical order, implicit values from 0,
        /// and any insertion shifts the numbers that follow.
        /// </summary>
        public enum ESceneEvent
        {
            eScene_AddSubstitution,
            eScene_AddedSubstitution,
            eScene_BattleOver,
            eScene_BattleStart,
            eScene_GhostHit,
            eScene_GhostHited,
            eScene_SpreadGhostSkill,
            eScene_SpreadedGhostSkill,
            eScene_SynchroClientToServer,
            eScene_UpdateActionIndex,
            eScene_UpdateChangePower,
            eScene_UpdateRoundNum,
            eScene_UseSkill,
            eScene_UsedSkill,
        }
    }
}
