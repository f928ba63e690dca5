/*
 * Holds one ghost's id, level, exponent, slot index and uid, and builds its battle skill from the
 * GhostBattleSkillConfig entry keyed by the id's decimal text. InitSkill creates the skill through
 * NewGhostSkill and then copies the exponent onto it. Skill stays null until InitSkill or the
 * setter has run. SkillNameSound looks up the same config entry on every read.
 */
namespace BattleSystem
{
    public class GhostData
    {
        int _id;
        int _level;
        int _exponent;
        /// <summary>
        /// Null until InitSkill or the Skill setter assigns it.
        /// </summary>
        GhostBattleSkill _skill;
        int _index;
        string _uid;
        public GhostData(string uid, int id, int level, int exponent, int index)
        {
            _uid = uid;
            _id = id;
            _level = level;
            _exponent = exponent;
            _index = index;
        }
        public int GetId
        {
            get
            {
                return _id;
            }
        }
        public int GetLevel
        {
            get
            {
                return _level;
            }
        }
        public int Exponent
        {
            get
            {
                return _exponent;
            }
        }
        public string SkillNameSound
        {
            get
            {
                var config = Config.get<GhostBattleSkillConfig>(_id.ToString());
                return config.skillNameSound;
            }
        }
        public GhostBattleSkill Skill
        {
            get
            {
                return _skill;
            }
            set
            {
                _skill = value;
            }
        }
        public int Index
        {
            get
            {
                return _index;
            }
        }
        public string Uid
        {
            get
            {
                return _uid;
            }
        }
        public void InitSkill()
        {
            _skill = NewGhostSkill();
            // The exponent is copied onto the skill here because NewBattleSkill receives only the
            // level.
            _skill.Exponent = _exponent;
        }
        public GhostBattleSkill NewGhostSkill()
        {
            var config = Config.get<GhostBattleSkillConfig>(_id.ToString());
            if (config == null)
            {
                BattleLog.Warning("ghost skill id is invalid");
            }
            // The as cast yields null when the config builds a skill that is not a
            // GhostBattleSkill, and InitSkill uses the result directly.
            return config.NewBattleSkill(_level,0,0) as GhostBattleSkill;
        }
    }
}
