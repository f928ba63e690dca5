/*
 * Parses the attacker side, then a result array in which element 1 is the win flag, elements 2 and
 * 3 are award arrays, and the remaining elements are scenes.
 */
using FFramework.Utl;

namespace BattleSystem
{
    /// <summary>
    /// 丝路抢镖战斗数据
    /// </summary>
    public class SilkRoadBattleData : BattleData
    {
        public SilkRoadBattleData()
            : base()
        { }

        private bool _isWin;
        public ErlArray awardErlArray1;
        public ErlArray awardErlArray2;

        public bool isWin
        {
            get
            {
                return _isWin;
            }
        }

        public override void Init(ErlArray array)
        {
            int index = 0;

            _attackerContainerData = new SilkRoadBattleRoleContainerData();
            _attackerContainerData.Init(array, ref index);

            ErlArray erlArray = (ErlArray)array.Value[index];


            // Only the value 1 counts as a win, and element 0 is not read.
            _isWin = ((ErlInt)erlArray.Value[1]).Value == 1;
            awardErlArray1 = (ErlArray)erlArray.Value[2];
            awardErlArray2 = (ErlArray)erlArray.Value[3];
            InitBattleData(erlArray);
        }

        protected override void InitBattleData(ErlArray array)
        {
            // The first four elements are not scenes, so a result array of length 6 gives two
            // scenes, from elements 4 and 5.
            _battleDatas = new SilkRoadBattleSceneData[array.Value.Length - 4];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new SilkRoadBattleSceneData();
                _battleDatas[i].Init(array.Value[i + 4] as ErlArray);
            }
        }

    }
}
