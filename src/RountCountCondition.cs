/*
 * Condition comparing the current round, or the rounds remaining when addValue parses true, with
 * GetRealTarget of MaxRound; e.g. MaxRound 30 and relative value 50 give 15.
 */
namespace BattleSystem
{
    public class RountCountCondition : Condition
    {
        bool _isSurplusRound;
        public RountCountCondition(BattleRoleAIConditionConfig config) : base(config)
        {
            _isSurplusRound = bool.Parse(_config.addValue);
        }

        public override bool Check()
        {
            bool ret = false;
            if (_isSurplusRound)
            {
                ret = Compare(_scene.MaxRound - _scene.CurrentRound, GetRealTarget(_scene.MaxRound));
            }
            else
            {
                ret = Compare(_scene.CurrentRound, GetRealTarget(_scene.MaxRound));
            }

            return ret && base.Check();
        }
    }   
}
