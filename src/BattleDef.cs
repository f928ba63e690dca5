/*
 * Holds the battle's shared enums as types nested in BattleDef, so callers name them as
 * BattleDef.EHurtType and the like. Most members take implicit values that count up from 0 in
 * declaration order. Inserting a member therefore renumbers every member after it, while appending
 * at the end keeps existing numbers intact.
 */
using BattleSystem;

namespace BattleSystem
{
    /// <summary>
    /// The battle's shared definitions. Enums whose values come from tables or the server keep
    /// member 0 for "none", so an unset value matches no special member.
    /// </summary>
    public class BattleDef
    {
    public enum ECampType
    {
        none,
        eCampType_Attack,
        eCampType_Defense,
    }

    public enum EBattleDataType
    {
        None,
        Mission,
        Trial,
        Tower,
        SilkRoad,
        Challenge,
        MultiPVEMulti,
    }

    public enum EBattleSceneType
    {
        None,
        Boss,
    }

    public enum EFormationType
    {
        None,
    }

    public enum EFormationDirection
    {
        none,
        left,
        right,
    }

    /// <summary>
    /// Defalut is the only member and equals 0, so it is also the value of any field of this type
    /// that was never assigned.
    /// </summary>
    public enum EMissionAppearType
    {
        Defalut,
    }

    /// <summary>
    /// The order matters: the ghost effects compare states by range.
    /// </summary>
    public enum EEffectStateType
    {
        /// <summary>
        /// eState_Idle is declared as an alias of eState_None, so both are 0 and a fresh state
        /// reads as both. The states that follow count up from eState_ChooseTarget at 1 to
        /// eState_Attacked at 8.
        /// </summary>
        eState_None,
        eState_Idle = eState_None,
        eState_ChooseTarget,
        eState_ChooseTargeted,
        eState_Spread,
        eState_Spreaded,
        eState_Move,
        eState_Moved,
        eState_Attack,
        eState_Attacked,
    }

    /// <summary>
    /// The scenes keep updating a role while it is below eRound_ActionOver, eRound_SkillOver or
    /// eRound_Attack, so eRound_Actioned comes after all three.
    /// </summary>
    public enum ERoleRoundState
    {
        /// <summary>
        /// Values run from eRound_Idle at 0 to eRound_Actioned at 6. Inserting a member between
        /// them shifts the numbers and so changes which roles the scenes keep updating.
        /// </summary>
        eRound_Idle,
        eRound_SkillIdle,
        eRound_UseEffect,
        eRound_ActionOver,
        eRound_SkillOver,
        eRound_Attack,
        eRound_Actioned,
    }

    /// <summary>
    /// This is separate from SynchroRoleData.eSkillType: here eAnger is 2, but there AngerSkill is
    /// 0. Converting between the two must go by name, not by integer cast.
    /// </summary>
    public enum ESkillType
    {
        None,
        eNormal,
        eAnger,
        eShapeChange,
    }

    public enum EHurtType
    {
        None,
        eHurt_Physical,
        eHurt_Magic,
    }

    public enum EChooseTargetType
    {
        None,
        eChoose_Self,
        eChoose_MyCamp,
        eChoose_EnemyCamp,
    }

    public enum EChooseType
    {
        None,
        eChoose_Single_Front,
        eChoose_Single_Back,
        eChoose_Target_Column,
        eChoose_Target_Row,
        eChoose_Row_Front,
        eChoose_Row_Back,
        eChoose_Cross,
        eChoose_Aoe,
        eChoose_Target_Random,
        eChoose_HP_Highest,
        eChoose_HP_Lowest,
        eChoose_Dead,
        eChoose_Anger_Highest,
        eChoose_Anger_Lowest,
        eChoose_Attack_Highest,
        eChoose_Attack_Lowest,
        eChoose_PhysicalDefense_Highest,
        eChoose_PhysicalDefense_Lowest,
        eChoose_MagicDefense_Highest,
        eChoose_MagicDefense_Lowest,
        eChoose_PreTargets,
    }

    public enum EControlType
    {
        None,
        Stun,
        Lethargy,
        Silence,
        Charm,
        WarCry,
        Seals,
        AbsoluteDefense,
        AddActiveAnger,
        AddPassivityAnger,
    }

    public enum EBufferType
    {
        None,
        Shield,
    }

    public enum EBufferDebufferType
    {
        None,
        Buffer,
        Debuffer,
    }

    /// <summary>
    /// Absolute (1) and Percent (2) have the same numbers as the members of the same name in
    /// eValueType.
    /// </summary>
    public enum EBufferValueType
    {
        None,
        Absolute,
        Percent,
        AttackerAttack1,
        AttackerAttack2,
        AttackerLife,
        Hurt,
        GhostValue,
        SuckBoold,
        SuckAnger,
    }

    public enum EBufferAttributeType
    {
        None,
        MaxHp,
        Hp,
        Anger,
        Attack,
        PhysicalDefense,
        MagicDefense,
        HitRate,
        DodgeRate,
        CriticalRate,
        ResilienceRate,
        AttackRate,
        DefenseRate,
    }

    public enum EBufferAttributeChangeType
    {
        None,
    }

    public enum EBufferUseTimeType
    {
        None,
        Add,
        ActionBefore,
        ActionAfter,
        BeHit,
    }

    public enum EBufferRoundTimeType
    {
        None,
        AddAfter,
        ActionBefore,
        ActionAfter,
    }

    public enum EBufferIconType
    {
        None,
    }

    public enum EBufferBulletType
    {
        None,
    }

    public enum EGhostValueType
    {
        None,
        x,
        y,
    }

    public enum EMoveType
    {
        None,
    }

    public enum EMoveToTargetType
    {
        None,
        eMoveToTarget_Line,
    }

    public enum EMovePostionType
    {
        None,
        eMovePostionType_Target,
        eMovePostionType_TargetInitPostion,
        eMovePostionType_Column,
        eMovePostionType_Row,
    }

    /// <summary>
    /// Indexes the role's two attack offsets.
    /// </summary>
    public enum EAttackOffsetType
    {
        /// <summary>
        /// There is no none member here: 0 is eAttackOffsetType_1, so an unset value selects the
        /// first offset.
        /// </summary>
        eAttackOffsetType_1,
        eAttackOffsetType_2,
    }

    public enum EAOEPostion
    {
        None,
    }

    public enum EHideType
    {
        None,
    }

    public enum EHideWeaponType
    {
        None,
    }

    public enum eValueType
    {
        None,
        Absolute,   //绝对值
        Percent,    //百分比
    }

    /// <summary>
    /// Hp is 1 and MaxHp is 2 here, the reverse of EBufferAttributeType, so an integer cast between
    /// the two enums would swap them. MaxAnger and MaxStoreAnger have no counterpart in that enum.
    /// </summary>
    public enum eAttributeType
    {
        None,
        Hp,             //血量
        MaxHp,          //最大血量
        Anger,          //能量
        Attack,         //攻击
        PhysicalDefense,//物理防御
        MagicDefense,   //魔法防御
        CriticalRate,   //暴击率
        HitRate,        //必杀率
        DodgeRate,      //闪避率
        ResilienceRate, //坚韧率
        AttackRate,     //攻击加成
        DefenseRate,    //防御加成

        MaxAnger,
        MaxStoreAnger,
    }

    /// <summary>
    /// This enum has no none member, so an unset condition type reads as Attribute (0).
    /// </summary>
    public enum eConditionType
    {
        Attribute,
        HasBuffer,
        RoleCount,
        RountCount
    }

    /// <summary>
    /// An unset comparison likewise reads as Less (0). The values rise from Less to GreatEqual,
    /// with Equal at 2.
    /// </summary>
    public enum eCompareType
    {
        Less,
        LessEqual,
        Equal ,
        Great,
        GreatEqual
    }

    public enum SkillActionType
    {
        None,
        UseNormalSkill,   //使用普通技能
        SetNormalSkill,   //设置普通技能
        UseAngerSkill,    //使用怒气技能
        SetAngerSkill,    //设置怒气技能
    }
    }
}
