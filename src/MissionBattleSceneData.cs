/*
 * Reads mission scene settings from an ErlArray in this order: scene type, max round, formation
 * type, formation direction, mission appear type, seed. The extra appear-type slot pushes the seed
 * one place later than in the arena layout, and the same running index then goes by ref to a
 * mission role container.
 */
using FLib;

namespace BattleSystem
{
    public class MissionBattleSceneData : BattleSceneData
    {
        public override void Init(ErlArray array)
        {
            int index = 0;
            _type = FUtils.EnumParse<BattleDef.EBattleSceneType>((array.Value[index++] as ErlInt).Value);
            _maxRound = (array.Value[index++] as ErlInt).Value;

            _formationType = FUtils.EnumParse<BattleDef.EFormationType>((array.Value[index++] as ErlInt).Value);

            _formationDirection = FUtils.EnumParse<BattleDef.EFormationDirection>((array.Value[index++] as ErlInt).Value);


            _missionAppearType = FUtils.EnumParse<BattleDef.EMissionAppearType>((array.Value[index++] as ErlInt).Value);

            _seed = (array.Value[index++] as ErlInt).Value;

            _roleContainerData = new MissionBattleRoleContainerData();
            _roleContainerData.Init(array,ref index);

            
        }
        
    }
}
