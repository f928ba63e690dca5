/*
 * Configuration record for a battle-skill AI action; get() wraps it in a new AISkillAction.
 */
namespace BattleSystem
{    
    public class AIActionBattleSkillConfig : ConfigData
    {
        public string id;
        public int type;
        public string skillID;

        public AISkillAction get()
        {
            return new AISkillAction(this);
        }
    }


}
