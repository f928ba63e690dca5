/*
 * Parses the attacker side, then the scene list at the cursor, then the star conditions in the
 * element after it. Result counts as an attacker win only with all three stars.
 */
using FFramework.Utl;
namespace BattleSystem
{
    public class TowerBattleData : BattleData
    {
        public TowerBattleData()
            : base()
        { }

        public override void Init(ErlArray array)
        {
            int index = 0;

            _attackerContainerData = new TowerBattleRoleContainerData();
            _attackerContainerData.Init(array, ref index);
            InitBattleData(array.Value[index] as ErlArray);

            // The scene list takes one element, so the star conditions follow it directly.
            index++;
            InitStarCondition(array.Value[index] as ErlArray);
        }

        protected override void InitBattleData(ErlArray array)
        {
            _battleDatas = new TowerBattleSceneData[array.Value.Length];
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new TowerBattleSceneData();
                _battleDatas[i].Init(array.Value[i] as ErlArray);
            }
        }

        /// <summary>
        /// A defender result stays a defender win, and otherwise three stars are needed, so an
        /// attacker win with two stars still reports as a defender win.
        /// </summary>
        public override BattleDef.ECampType Result
        {
            get
            {
                if (base.Result == BattleDef.ECampType.eCampType_Defense)
                    return BattleDef.ECampType.eCampType_Defense;

                if (_starNum == 3)
                {
                    return BattleDef.ECampType.eCampType_Attack;
                }

                return BattleDef.ECampType.eCampType_Defense;
            }
        }
    }
}
