/*
 * Battle data whose attacker container is a MissionSelfContainerData and whose scenes are
 * MissionBattleSceneData, both built from one ErlArray.
 */
using AppDto;

namespace BattleSystem
{
    public class MultiBattleDataByWebOnce : BattleData
    {
        /// <summary>
        /// 初始化当前战斗的战斗数据
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public override void Init(ErlArray array)
        {
            int i = 0;
            _attackerContainerData = new MissionSelfContainerData();
            // The attacker container reads from the array's front and moves i past its part;
            // array.Value[i] must then be the scene list, with one ErlArray per scene.
            _attackerContainerData.Init(array, ref i); //读取玩家角色初始攻防数据
            InitBattleData(array.Value[i] as ErlArray); //从文件中读取地图数据                
        }

        protected override void InitBattleData(ErlArray array)
        {
            _battleDatas = new MissionBattleSceneData[array.Value.Length];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new MissionBattleSceneData();
                _battleDatas[i].Init(array.Value[i] as ErlArray);
            }
        }
    }
}
