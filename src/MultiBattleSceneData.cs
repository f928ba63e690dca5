/*
 * Builds multi-team scene settings in one of two ways. Init reads them from an ErlArray in the
 * same slot order as the mission layout, including the appear type. Update copies them from
 * existing mission scene data instead.
 */
using System;
using FLib;

namespace BattleSystem
{
    public class MultiBattleSceneData : BattleSceneData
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

            _roleContainerData = new MultiBattleRoleContainerData();
            _roleContainerData.Init(array, ref index);


        }

        /// <summary>
        /// Copies every header field from the mission data and gives this scene a new multi
        /// container filled with the mission container's RoleDatas, so no array is read.
        /// </summary>
        public void Update(MissionBattleSceneData missionData)
        {
            _type = missionData.Type;
            _maxRound = missionData.MaxRound;

            _formationType = missionData.FormationType;

            _formationDirection = missionData.FormationDirection;
            _missionAppearType = missionData.MissionAppearType;

            _seed = missionData.Seed;
            _roleContainerData = new MultiBattleRoleContainerData();
            _roleContainerData.SetRoleDatas(missionData.RoleContainerData.RoleDatas);
        }
        
    }
}
