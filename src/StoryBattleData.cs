/*
 * Does no parsing: Init and InitBattleData leave everything as it is, and the attacker side is
 * supplied through setAttack instead.
 */
using FFramework.Utl;

namespace BattleSystem
{
	public class StoryBattleData : BattleData
	{
        public StoryBattleData()
            : base()
        { }

        public override void Init(ErlArray array)
        {
            
        }
		
		protected override void InitBattleData(ErlArray array)
        {
        }

        public void setAttack(BattleRoleContainerData attackerContainer) {
            _attackerContainerData = attackerContainer;
        }
	}
}
