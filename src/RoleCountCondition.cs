/*
 * Condition that compares the number of roles chosen by target A with GetRealTarget. In relative
 * mode that target is a percentage of target B's role count, and it is 0 when B is absent or
 * returns null.
 */
using System;

namespace BattleSystem
{
    public class RoleCountCondition : Condition
    {
        public RoleCountCondition(BattleRoleAIConditionConfig config)
            : base(config)
        {
            string[] fields = _config.addValue.Split('#');
        }

        public override bool Check()
        {
            int target = 0;
            var rolesA = _chooseTargetA.Choose(_scene, null, _AIRole, _selfRoles, _enemyRoles);
            if (_chooseTargetB != null)
            {
                var rolesB = _chooseTargetB.Choose(_scene, null, _AIRole, _selfRoles, _enemyRoles);
                if (rolesB != null)
                {
                    target = rolesB.Length;
                }
            }

            return Compare(rolesA.Length, GetRealTarget(target)) && base.Check();
        }
    }
}
