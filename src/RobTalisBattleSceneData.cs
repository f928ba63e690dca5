/*
 * Reads the five header slots of a RobTalis scene from an ErlArray, then hands the running index
 * by ref to a RobTalis role container. The appear type is not read, so it keeps its default.
 */
using FLib;

namespace BattleSystem
{
    public class RobTalisBattleSceneData : BattleSceneData
    {
        public override void Init(ErlArray array)
        {
            int index = 0;
            _type = FUtils.EnumParse<BattleDef.EBattleSceneType>((array.Value[index++] as ErlInt).Value);
            _maxRound = (array.Value[index++] as ErlInt).Value;

            _formationType = FUtils.EnumParse<BattleDef.EFormationType>((array.Value[index++] as ErlInt).Value);

            _formationDirection = FUtils.EnumParse<BattleDef.EFormationDirection>((array.Value[index++] as ErlInt).Value); 
            
            _seed = (array.Value[index++] as ErlInt).Value;

            _roleContainerData = new RobTalisBattleRoleContainerData();
            _roleContainerData.Init(array, ref index);
        }

       
    }
}
