/*
 * Condition that passes only when every role chosen by target A carries the configured buffer,
 * then defers to the rest of the chain; an empty choice passes. addValue must parse with
 * bool.Parse: true checks buffer types with HasBufferType, false checks the buffer id formed from
 * value's text with HasBuffer.
 */
namespace BattleSystem
{
    public class HasBufferCondition : Condition
    {
        bool _isCheckType;
        public HasBufferCondition(BattleRoleAIConditionConfig config)
            : base(config)
        {
            _isCheckType = bool.Parse(_config.addValue);
        }

        public override bool Check()
        {
            var roles = _chooseTargetA.Choose(_scene, null, _AIRole, _selfRoles, _enemyRoles);

            bool ret = true;
            for (int i = 0; i < roles.Length; i++)
            {
                if (_isCheckType)
                {
                    if (roles[i].HasBufferType(_config.value))
                    {
                        continue;
                    }
                    else
                    {
                        ret = false;
                        break;
                    }
                }

                // Reached only in id mode, since type mode either continues or breaks above.
                if (roles[i].HasBuffer(_config.value.ToString()))
                {
                    continue;
                }
                else
                {
                    ret = false;
                    break;
                }
            }

            return ret && base.Check();
        }
    }
}
