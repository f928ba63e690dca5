using BattleSystem;

namespace BattleSystem
{
    /// <summary>
    /// Numeric values are cast directly, so keep member order stable when values are stored or
    /// sent.
    /// </summary>
    public enum eValueType
    {
        None,
        Absolute,   //绝对值
        Percent,    //百分比
    }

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

    public enum eConditionType
    {
        Attribute,
        HasBuffer,
        RoleCount,
        RountCount
    }

    /// <summary>
    /// Great and GreatEqual mean strictly greater and greater-or-equal, mirroring Less and
    /// LessEqual.
    /// </summary>
    public enum eCompareType
    {
        Less,
        LessEqual,
        Equal ,
        Great,
        GreatEqual
    }

    /// <summary>
    /// None is zero, so an unset action defaults to doing nothing.
    /// </summary>
    public enum SkillActionType
    {
        None,
        UseNormalSkill,   //使用普通技能
        SetNormalSkill,   //设置普通技能
        UseAngerSkill,    //使用怒气技能
        SetAngerSkill,    //设置怒气技能
    }
}
