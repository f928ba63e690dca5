/*
 * Fills arena scene settings from an ErlArray read slot by slot: scene type, max round, formation
 * type, formation direction and seed, with no appear-type slot. The running index then passes by
 * ref to an arena role container, which reads the remaining slots.
 */
using FLib;

namespace BattleSystem
{
    public class ArenaBattleSceneData : BattleSceneData
    {
        public override void Init(ErlArray array)
        {
            int index = 0;
            _type = FUtils.EnumParse<BattleDef.EBattleSceneType>((array.Value[index++] as ErlInt).Value);
            _maxRound = (array.Value[index++] as ErlInt).Value;

            _formationType = FUtils.EnumParse<BattleDef.EFormationType>((array.Value[index++] as ErlInt).Value);

            _formationDirection = FUtils.EnumParse<BattleDef.EFormationDirection>((array.Value[index++] as ErlInt).Value);

            
            _seed = (array.Value[index++] as ErlInt).Value;

            _roleContainerData = new ArenaBattleRoleContainerData();
            _roleContainerData.Init(array,ref index);
            
        }

        
    }
}
