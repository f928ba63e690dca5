/*
 * Defines the enumerations that AI conditions read from configuration, and the base Condition that
 * links conditions into a chain. Each condition holds the next one in _nextCondition;
 * SetBattleScene binds a scene, role and side arrays down the whole chain. Subclasses combine
 * their own test with base.Check, so the chain passes only when every node passes. Compare and
 * GetRealTarget turn a config's compare type, value type and value into the comparison the
 * subclasses make.
 */
namespace BattleSystem
{
    public enum eChooseType
    {
        None,
        /// <summary>
        /// 己方
        /// </summary>
        self,
        /// <summary>
        /// 当前角色
        /// </summary>
        role,
        /// <summary>
        /// 敌方
        /// </summary>
        enemy,
        /// <summary>
        /// 打自己的敌人
        /// </summary>
        selfEnemy,
        /// <summary>
        /// 打同一人的队友
        /// </summary>
        teamToSame,
        /// <summary>
        /// 攻防指数高于自身队友
        /// </summary>
        teamHigh
    }

    public enum eFilterType
    {
        None,// 不配置即为不启用过滤
        MaxHP,
        MinHP,
        MaxAnger,        
        MinAnger,
        HPPrecent,
        MaxPhysicalAttack,
        MaxPhysicalDefence,
        MaxMagicDefence,
        MaxCureAction,
        MaxRoleCure
    }

    /// <summary>
    /// Absolute is 0, and GetRealTarget treats any other config integer as relative.
    /// </summary>
    public enum eValueType
    {
        Absolute,
        Relative
    }

    /// <summary>
    /// Cast from config.compareType, so 0 means Less through 4 for GreatEqual; other integers make
    /// Compare return true.
    /// </summary>
    public enum eCompareType
    {
        Less,
        LessEqual,
        Equal,
        Great,
        GreatEqual
    }

    /// <summary>
    /// AttributeCondition casts parsed config integers to this type, so reordering members changes
    /// which attribute a config value names.
    /// </summary>
    public enum eAttributeType
    {
        None,
        /// <summary>
        /// 当前生命值
        /// </summary>
        Hp,
        /// <summary>
        /// 最大生命值
        /// </summary>
        MaxHp,
        /// <summary>
        /// 当前怒气
        /// </summary>
        Anger,
        /// <summary>
        /// 最大怒气
        /// </summary>
        MaxAnger,
        /// <summary>
        /// 存储怒气
        /// </summary>
        MaxStoreAnger,
        /// <summary>
        /// 攻击
        /// </summary>
        Attack,
        /// <summary>
        /// 物理防御
        /// </summary>
        PhysicalDefense,
        /// <summary>
        /// 魔法防御
        /// </summary>
        MagicDefense,
        /// <summary>
        /// 暴击率
        /// </summary>
        CriticalRate,
        /// <summary>
        /// 命中率
        /// </summary>
        HitRate,
        /// <summary>
        /// 闪避率
        /// </summary>
        DodgeRate,
        /// <summary>
        /// 韧性率
        /// </summary>
        ResilienceRate,
        /// <summary>
        /// 增加输出
        /// </summary>
        AttackRate,
        /// <summary>
        /// 减少承受
        /// </summary>
        DefenseRate
        
    }

    public class Condition : ICondition
    {
        protected BattleRoleAIConditionConfig _config;
        /// <summary>
        /// Next link in the chain; the base Check returns its result, or true at the chain's end.
        /// </summary>
        protected ICondition _nextCondition;


        protected BattleScene _scene;
        /// <summary>
        /// Chooser A and B are built only for non-empty config ids and stay null otherwise.
        /// AttributeCondition, HasBufferCondition and RoleCountCondition use A in Check, so their
        /// configs need chooseTargetIDA.
        /// </summary>
        protected ChooseTarget _chooseTargetA;
        protected ChooseTarget _chooseTargetB;
        protected BattleRole _AIRole;
        /// <summary>
        /// Set by SetBattleScene according to the AI role's camp.
        /// </summary>
        protected BattleRole[] _selfRoles;
        protected BattleRole[] _enemyRoles;
        protected eCompareType _compareType;

        public Condition(BattleRoleAIConditionConfig config)
        {
            _config = config;
            _compareType = (eCompareType)config.compareType;
            if (!string.IsNullOrEmpty(config.chooseTargetIDA))
            {
                _chooseTargetA = Config.get<ChooseTargetConfig>(config.chooseTargetIDA).GetChooseTarget();
            }
            if (!string.IsNullOrEmpty(config.chooseTargetIDB))
            {
                _chooseTargetB = Config.get<ChooseTargetConfig>(config.chooseTargetIDB).GetChooseTarget();
            }
        }

        /// <summary>
        /// The base has no test of its own; a chain ending here passes.
        /// </summary>
        public virtual bool Check()
        {
            if (_nextCondition == null)
            {
                return true;
            }
            return _nextCondition.Check();
        }

        public virtual void SetCondition(ICondition condition)
        {
            _nextCondition = condition;
        }

        /// <summary>
        /// Any camp other than attack is treated as the defense side. The recursion binds every
        /// linked node, and the head must be bound before Check runs.
        /// </summary>
        public void SetBattleScene(BattleScene scene, BattleRole AIRole)
        {
            _scene = scene;
            _AIRole = AIRole;
            if (_AIRole.CampType == BattleDef.ECampType.eCampType_Attack)
            {
                _selfRoles = _scene.Attackers;
                _enemyRoles = _scene.Defensers;
            }
            else
            {
                _selfRoles = _scene.Defensers;
                _enemyRoles = _scene.Attackers;
            }
            if (_nextCondition != null)
            {
                (_nextCondition as Condition).SetBattleScene(scene, AIRole);
            }
        }

        

        /// <summary>
        /// 数值比较
        /// </summary>
        /// <param name="current"></param>
        /// <param name="target"></param>
        /// <returns></returns>
        protected bool Compare(float current, float target)
        {
            // The measured value is the left operand; e.g. Less with 3 and 5 passes.
            bool ret = true;
            switch (_compareType)
            {
                case eCompareType.Less:
                    ret = current < target;
                    break;
                case eCompareType.LessEqual:
                    ret = current <= target;
                    break;
                case eCompareType.Equal:
                    ret = current == target;
                    break;
                case eCompareType.Great:
                    ret = current > target;
                    break;
                case eCompareType.GreatEqual:
                    ret = current >= target;
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Absolute returns the config value and ignores target. Otherwise the result is value
        /// percent of target, truncated toward zero; e.g. target 37 and value 50 give 18.5, so 18.
        /// </summary>
        protected float GetRealTarget(float target = 0)
        {
            eValueType valueType = (eValueType)_config.valueType;
            int realTarget = 0;
            if (valueType == eValueType.Absolute)
            {
                realTarget = _config.value;
            }
            else
            {
                //小数转整数，
                realTarget = (int)(target * _config.value * 0.01f);
            }
            return realTarget;
        }
    }
}
