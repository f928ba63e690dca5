/*
 * Parses a mission battle from an Erlang term array. The attacker container reads the leading
 * elements and advances a shared index, the next element holds both the award data and the scene
 * list, and the element after it holds the star conditions. While reading the awards it adds up
 * money and counts prop entries, exposed as InitMoneyNums and InitBoxNums.
 */
namespace BattleSystem
{
    public class MissionBattleData : BattleData
    {
        int _initBoxNums = 0;
        int _initMoneyNums = 0;
        public int InitBoxNums
        {
            get
            {
                return _initBoxNums;
            }
        }
        public int InitMoneyNums
        {
            get
            {
                return _initMoneyNums;
            }
        }
        public override void Init(ErlArray array)
        {
            int idx = 0;
            _attackerContainerData = new MissionSelfContainerData();
            _attackerContainerData.Init(array, ref idx);
            // The same element is read twice: the awards come from its element 0 and the scenes
            // from elements 1 onward.
            InitAwardData(array.Value[idx] as ErlArray);       
            InitBattleData(array.Value[idx] as ErlArray);
            ++idx;
            InitStarCondition(array.Value[idx] as ErlArray);
        }
        protected override void InitBattleData(ErlArray array)
        {
            // One fewer scene than elements, because element 0 holds the award data.
            _battleDatas = new MissionBattleSceneData[array.Value.Length - 1];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new MissionBattleSceneData();
                _battleDatas[i].Init(array.Value[i + 1] as ErlArray);
            }
        }
        void InitAwardData(ErlArray array)
        {
            // Each award entry carries its key text at position 0 and, for money, the amount at
            // position 1.
            var awardData = array.Value[0] as ErlArray;
            int length = awardData.Value.Length;
            ErlArray data = null;
            string key;
            for (int i = 0; i < length; i++)
            {
                data = awardData.Value[i] as ErlArray;
                key = data.Value[0].getValueString();
                if (key == "role_money")
                {
                    // Money is summed across entries: two role_money entries of 50 and 20 give 70.
                    _initMoneyNums += (data.Value[1] as ErlInt).Value;
                }
                else if (key == "prop")
                {
                    // Props are counted per entry, whatever amount they carry; other keys are
                    // ignored.
                    ++_initBoxNums;
                }
            }
        }
    }
}
