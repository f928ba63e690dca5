/*
 * Configuration for a summon AI action; each get() call returns a new SummonAction built from it.
 */
namespace BattleSystem
{
    public class AIActionSummonConfig : ConfigData
    {
        public string id;
        public string[] summonRoleId;
        public int[] summonRolePosition;
        public SummonAction get()
        {
            return new SummonAction(this);
        }
    }
}
