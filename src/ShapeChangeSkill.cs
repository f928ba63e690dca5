/*
 * Skill with shape-change state: a used flag, a current round counter that callers set and
 * UpdateRound lowers by one, and Round, a round count taken from the config by level. Buffer's
 * constructor uses Round as the lifetime of a buffer created with this skill.
 */
namespace BattleSystem
{
    public class ShapeChangeSkill : BattleSkill
    {

        int _currentRound;

        bool _isUsedShape;
        public bool IsUsedShape
        {
            get
            {
                return _isUsedShape;
            }
            set
            {
                _isUsedShape = value;
            }
        }

        public int CurrentRound
        {
            get
            {
                return _currentRound;
            }
            set
            {
                _currentRound = value;
            }
        }
        

        /// <summary>
        /// Requires a ShapeChangeSkillConfig. The level is clamped to the last entry, so round
        /// counts [2, 3] give 3 at level 4.
        /// </summary>
        public int Round
        {
            get
            {
                ShapeChangeSkillConfig config = _config as ShapeChangeSkillConfig;
                int tempLevel = _level;
                if (tempLevel > config.round.Length - 1)
                {
                    tempLevel = config.round.Length - 1;
                }
                return config.round[tempLevel];
            }
        }

        public void UpdateRound()
        {
            _currentRound--;
        }

    }


}
