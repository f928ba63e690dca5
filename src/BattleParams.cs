namespace BattleSystem
{
    /// <summary>
    /// What one effect of a skill did: its targets, the damage dealt and what its buffers took.
    /// </summary>
    public class BattleParams
    {
        public BattleRole[] Targets;
        public int Hurt;
        public int SuckBlood;
        public int SuckAnger;
        public int SuckAttack;
        public int SuckPhysicalDefense;
        public int SuckMagicDefense;
    }
}
