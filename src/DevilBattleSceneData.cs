/*
 * Fills devil scene settings from an ErlArray in the five-slot header order (type, max round,
 * formation type, direction, seed), then lets a devil role container continue from the same index.
 * A slot that is not an ErlInt makes the read throw.
 */
using FLib;

namespace BattleSystem
{
    public class DevilBattleSceneData : BattleSceneData
    {
        public override void Init(ErlArray array)
        {
            int index = 0;
            _type = FUtils.EnumParse<BattleDef.EBattleSceneType>((array.Value[index++] as ErlInt).Value);
            _maxRound = (array.Value[index++] as ErlInt).Value;

            _formationType = FUtils.EnumParse<BattleDef.EFormationType>((array.Value[index++] as ErlInt).Value);

            _formationDirection = FUtils.EnumParse<BattleDef.EFormationDirection>((array.Value[index++] as ErlInt).Value); 
            
            _seed = (array.Value[index++] as ErlInt).Value;

            _roleContainerData = new DevilBattleRoleContainerData();
            _roleContainerData.Init(array,ref index);
        }

        
    }
}
