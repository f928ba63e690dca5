/*
 * Parses the attacker side, with its team name and ghost array, from the top-level array. It then
 * builds one scene per entry of the element the cursor reaches next.
 */
using FFramework.Utl;

namespace BattleSystem
{
    /// <summary>
    /// 法宝战斗数据
    /// </summary>
    public class RobTalisBattleData : BattleData
    {
        public RobTalisBattleData()
            : base()
        { }

        public override void Init(ErlArray array)
        {
            int index = 0;

            _attackerContainerData = new RobTalisBattleRoleContainerData();
            _attackerContainerData.Init(array, ref index);

            InitBattleData(array.Value[index] as ErlArray);
        }

        protected override void InitBattleData(ErlArray array)
        {
            // Scenes keep server order, and an empty list gives no scenes.
            _battleDatas = new RobTalisBattleSceneData[array.Value.Length];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new RobTalisBattleSceneData();
                _battleDatas[i].Init(array.Value[i] as ErlArray);
            }
        }


    }
}
