/*
 * Condition that sums one attribute over the roles chosen by target A and compares the sum with a
 * target value. In relative mode that target is a percentage of a second attribute summed over the
 * roles of target B; in absolute mode it is the configured value. Both attribute types come from
 * addValue as '#'-separated integers cast to eAttributeType, the first for A and the second for B.
 * Its own comparison comes first, and the rest of the chain is checked through base.Check only
 * when it passes.
 */
using System;

namespace BattleSystem
{
    public class AttributeCondition : Condition
    {
        eAttributeType _AIAttributeType;
        eAttributeType _targetAttributeType;

        public AttributeCondition(BattleRoleAIConditionConfig config)
            : base(config)
        {
            // Each field is parsed only when the matching chooser exists, so with no B configured
            // a single field is enough; a non-integer field makes int.Parse throw FormatException.
            string[] fields = _config.addValue.Split('#');
            if (fields.Length > 0)
            {
                if (_chooseTargetA != null)
                {
                    _AIAttributeType = (eAttributeType)int.Parse(fields[0]);
                }
                if (_chooseTargetB != null)
                {
                    _targetAttributeType = (eAttributeType)int.Parse(fields[1]);
                }
            }

        }

        public override bool Check()
        {
            var roles = _chooseTargetA.Choose(_scene, null, _AIRole, _selfRoles, _enemyRoles);
            float AISelfAttrSum = 0;
            for (int i = 0; i < roles.Length; i++)
            {
                AISelfAttrSum += getAttribute(roles[i], _AIAttributeType);
            }
            // Stays 0 when B is absent, so relative mode then gives a target of 0. E.g. A roles
            // with Hp 300 and 200, Great, relative value 50 and B summing MaxHp to 800 give a
            // target of 400, and 500 > 400 passes.
            float AITargetAttrSum = 0;
            if (_chooseTargetB != null)
            {
                roles = _chooseTargetB.Choose(_scene, null, _AIRole, _selfRoles, _enemyRoles);
                for (int i = 0; i < roles.Length; i++)
                {
                    AITargetAttrSum += getAttribute(roles[i], _targetAttributeType);
                }
            }

            // The && short-circuits, so later conditions in the chain are not evaluated once this
            // comparison fails.
            return Compare(AISelfAttrSum, GetRealTarget(AITargetAttrSum)) && base.Check();
        }

        /// <summary>
        /// Types with no case, such as None, give 0; Attack reads physical attack.
        /// </summary>
        public float getAttribute(BattleRole role, eAttributeType type)
        {
            float ret = 0;
            switch (type)
            {
                case eAttributeType.Hp:
                    ret = role.HP;
                    break;
                case eAttributeType.MaxHp:
                    ret = role.MaxHP;
                    break;
                case eAttributeType.Anger:
                    ret = role.GetAnger();
                    break;
                case eAttributeType.Attack:
                    ret = role.GetPhysicalAttack();
                    break;
                case eAttributeType.PhysicalDefense:
                    ret = role.GetPhysicalDefense();
                    break;
                case eAttributeType.MagicDefense:
                    ret = role.GetMagicDefense();
                    break;
                case eAttributeType.CriticalRate:
                    ret = role.CriticalRate;
                    break;
                case eAttributeType.HitRate:
                    ret = role.HitRate;
                    break;
                case eAttributeType.DodgeRate:
                    ret = role.DodgeRate;
                    break;
                case eAttributeType.ResilienceRate:
                    ret = role.ResilienceRate;
                    break;
                case eAttributeType.AttackRate:
                    ret = role.AttackRate;
                    break;
                case eAttributeType.DefenseRate:
                    ret = role.DefenseRate;
                    break;
                case eAttributeType.MaxAnger:
                    ret = role.MaxAnger;
                    break;
                case eAttributeType.MaxStoreAnger:
                    ret = role.MaxStoreAnger;
                    break;
                default:
                    break;
            }

            return ret;
        }

    }   
}
