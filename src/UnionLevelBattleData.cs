/*
 * Parses the attacker side with the mission-self layout starting at element 1, then the scene
 * list, and counts the roles already dead across every scene.
 */
using FFramework.Utl;
namespace BattleSystem
{
    public class UnionLevelBattleData : BattleData
    {
        public UnionLevelBattleData()
            : base()
        { }

        public override void Init(ErlArray array)
        {
            // Element 0 is skipped, so parsing starts at 1.
            int index = 1;

            _attackerContainerData = new MissionSelfContainerData();
            _attackerContainerData.Init(array, ref index);
            
            InitBattleData(array.Value[index] as ErlArray);

            _endDeathCount = 0;
        }

        protected override void InitBattleData(ErlArray array)
        {
            _battleDatas = new MissionBattleSceneData[array.Value.Length];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new MissionBattleSceneData();
                _battleDatas[i].Init(array.Value[i] as ErlArray);

                for (int j = 0; j < _battleDatas[i].RoleContainerData.RoleDatas.Length; j++)
                {
                    // Adds to _startDeathCount rather than resetting it, so two scenes with one
                    // and two dead roles add 3.
                    if (_battleDatas[i].RoleContainerData.RoleDatas[j] != null && _battleDatas[i].RoleContainerData.RoleDatas[j].IsDead)
                        _startDeathCount += 1;
                }
            }
        }
        
    }
}
