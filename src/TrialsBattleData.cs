/*
 * Parses the attacker side with its team name and ghost array, then builds one scene per entry of
 * the element that follows it.
 */
using FFramework.Utl;

namespace BattleSystem
{
    /// <summary>
    /// 试练战斗数据
    /// </summary>
    public class TrialsBattleData : BattleData
    {
        public TrialsBattleData()
            : base()
        { }

        public override void Init(ErlArray array)
        {
            int index = 0;

            _attackerContainerData = new TrialsBattleRoleContainerData();
            _attackerContainerData.Init(array, ref index);

            // index now sits just past the ghost array, on the scene list.
            InitBattleData(array.Value[index] as ErlArray);
        }

        protected override void InitBattleData(ErlArray array)
        {
            // Builds one scene per entry, in server order.
            _battleDatas = new TrialsBattleSceneData[array.Value.Length];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new TrialsBattleSceneData();
                _battleDatas[i].Init(array.Value[i] as ErlArray);
            }
        }
    }
}
