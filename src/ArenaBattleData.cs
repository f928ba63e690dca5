/*
 * Battle data whose attacker container is an ArenaBattleRoleContainerData and whose scenes are
 * ArenaBattleSceneData, both read from one ErlArray.
 */
using AppDto;

namespace BattleSystem
{
    public class ArenaBattleData : BattleData
    {
        /// <summary>
        /// 初始化当前战斗的战斗数据
        /// </summary>
        /// <param name="array"></param>
        /// <returns></returns>
        public override void Init(ErlArray array)
        {
            int i = 0;
            _attackerContainerData = new ArenaBattleRoleContainerData();
            // Reads the attacker data from the front of the array and advances i past it, so the
            // element at i must be the array of scenes, one ErlArray per scene.
            _attackerContainerData.Init(array, ref i);//读取玩家角色初始攻防数据
            InitBattleData(array.Value[i] as ErlArray);//从文件中读取地图数据
        }

        protected override void InitBattleData(ErlArray array)
        {
            _battleDatas = new ArenaBattleSceneData[array.Value.Length];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new ArenaBattleSceneData();
                _battleDatas[i].Init(array.Value[i] as ErlArray);
            }
        }
    }
}
