/*
 * Runs a multi-player battle in which up to three attacking teams face one defender. Init or
 * InitByWeb parse the teams into three slots by their Index and load the defender scenes.
 * GetTeamIndex then picks the local player's slot. InitBattleDataByOnce or InitBattleDataByMulti
 * merge fresh role state and choose the current scene, and InitSynchroData loads the server
 * frames. Run builds the battle from these pieces and steps it until it has a result, doing
 * nothing while the current scene in _fightData is null.
 */
using System.Collections.Generic;
using System;
using FFramework.Utl;
namespace BattleSystem

{
    public class MultiBattleData : BattleData
    {
        public MultiBattleData()
        { }

        /// <summary>
        /// Slot that holds the defender in the scene's per-team lists. It is also the default local
        /// team slot until GetTeamIndex finds a match.
        /// </summary>
        const int BOSS_INDEX = 1;
        protected int _mineTeamIndex = BOSS_INDEX;
        private SynchroData[] _serverSynchroData;

        protected BattleRoleContainerData[] _multiAttackerContainerDatas;

        protected MultiBattleSceneData _fightData;
        /// <summary>
        /// Element 0 holds the team containers, each parsed from its own array with a fresh cursor,
        /// and element 1 holds the scene list. A team's Index must be 0..2 to fit the three slots.
        /// </summary>
        public override void Init(ErlArray array)
        {

            int index = 0;

            _multiAttackerContainerDatas = new BattleRoleContainerData[3];
            ErlArray crossContainerArray = array.Value[0] as ErlArray;
            for (int i = 0; i < crossContainerArray.Value.Length; i++)
            {
                index = 0;
                MultiSelfContainerData battleData = new MultiSelfContainerData();
                battleData.Init(crossContainerArray.Value[i] as ErlArray, ref index);
                _multiAttackerContainerDatas[battleData.Index] = battleData;
            }
            InitBattleData(array.Value[1] as ErlArray);            
        }

        //用于战斗录像初始化
        public void InitByWeb(ErlArray array)
        {
            // Unlike Init, this walks exactly three entries and skips non-array ones, so the team
            // list needs at least three entries. The single scene sits at element 1, then [0],
            // then [0]. It is parsed as a mission scene and copied into a new multi-player scene,
            // which becomes the current one.
            int index = 0;

            _multiAttackerContainerDatas = new BattleRoleContainerData[3];
            ErlArray crossContainerArray = array.Value[0] as ErlArray;
            for (int i = 0; i < _multiAttackerContainerDatas.Length; i++)
            {
                index = 0;
                if (crossContainerArray.Value[i] is ErlArray)
                {
                    MultiSelfContainerData battleData = new MultiSelfContainerData();
                    battleData.Init(crossContainerArray.Value[i] as ErlArray, ref index);
                    _multiAttackerContainerDatas[battleData.Index] = battleData;
                }
            }
            ErlArray sceneArray = (((array.Value[1] as ErlArray).Value[0] as ErlArray).Value[0] as ErlArray);

            MissionBattleSceneData missionSceneData = new MissionBattleSceneData();
            missionSceneData.Init(sceneArray);

            _fightData = new MultiBattleSceneData();
            _fightData.Update(missionSceneData);

        }

        /// <summary>
        /// Stores the first slot whose TeamID equals the given id as the local team and makes it
        /// the attacker container. With no match, both stay unchanged.
        /// </summary>
        public void GetTeamIndex(string PlayerUid)
        {
            for (int i = 0; i < _multiAttackerContainerDatas.Length; i++)
            {
                if (_multiAttackerContainerDatas[i] != null && _multiAttackerContainerDatas[i].TeamID == PlayerUid)
                {
                    _mineTeamIndex = i;
                    _attackerContainerData = _multiAttackerContainerDatas[_mineTeamIndex];
                    break;
                }
            }

        }

        //缓存跨服战数据
        public void InitBattleDataByOnce(ErlArray array)
        {
            BattleLog.Warning(array.getValueString());
            // Parses the local side with the mission-self layout, which leaves index on the
            // element holding the scene. It then merges that side's role state into
            // _attackerContainerData, which therefore must be non-null.
            int index = 0;

            MissionSelfContainerData battleData = new MissionSelfContainerData();
            battleData.Init(array.Value[0] as ErlArray, ref index);
            _attackerContainerData.UpdateRoleData(battleData);

            MissionBattleSceneData missionSceneData = new MissionBattleSceneData();
            missionSceneData.Init((((array.Value[0] as ErlArray).Value[index] as ErlArray).Value[0] as ErlArray));
            BattleRoleContainerData container = null;

            // A stored scene matches when any slot holds a role with the same Uid in both scenes.
            // The first match gets the new role state and scene data and becomes the current
            // scene. With no match, the current scene is left as it was.
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                for (int j = 0; j < _battleDatas[i].RoleContainerData.RoleDatas.Length; j++)
                {
                    if (missionSceneData.RoleContainerData.RoleDatas[j] != null && _battleDatas[i].RoleContainerData.RoleDatas[j] != null && _battleDatas[i].RoleContainerData.RoleDatas[j].Uid == missionSceneData.RoleContainerData.RoleDatas[j].Uid)
                    {
                        container = _battleDatas[i].RoleContainerData;
                        container.UpdateRoleData(missionSceneData.RoleContainerData);
                        (_battleDatas[i] as MultiBattleSceneData).Update(missionSceneData);
                        _fightData = _battleDatas[i] as MultiBattleSceneData;
                        return;
                    }
                }
            }
        }

        public void InitBattleDataByMulti(ErlArray array)
        {

            int index = 0;

            ErlArray crossContainerArray = array.Value[0] as ErlArray;
            // Each parsed team is merged into the slot given by its Index, so Init or InitByWeb
            // must already have filled that slot.
            for (int i = 0; i < _multiAttackerContainerDatas.Length; i++)
            {
                index = 0;
                if (crossContainerArray.Value[i] is ErlArray)
                {
                    MultiSelfContainerData battleData = new MultiSelfContainerData();
                    battleData.Init(crossContainerArray.Value[i] as ErlArray, ref index);
                    _multiAttackerContainerDatas[battleData.Index].UpdateRoleData(battleData);
                }
            }

            ErlArray sceneArray = (((array.Value[1] as ErlArray).Value[0] as ErlArray).Value[0] as ErlArray);
            MissionBattleSceneData missionSceneData = new MissionBattleSceneData();
            missionSceneData.Init(sceneArray);
            BattleRoleContainerData container = null;

            // The same slot-by-slot Uid match as in InitBattleDataByOnce picks and refreshes the
            // current scene.
            for (int i = 0; i < _battleDatas.Length; i++)
            {
                for (int j = 0; j < _battleDatas[i].RoleContainerData.RoleDatas.Length; j++)
                {
                    if (missionSceneData.RoleContainerData.RoleDatas[j] != null && _battleDatas[i].RoleContainerData.RoleDatas[j] != null && _battleDatas[i].RoleContainerData.RoleDatas[j].Uid == missionSceneData.RoleContainerData.RoleDatas[j].Uid)
                    {
                        container = _battleDatas[i].RoleContainerData;
                        container.UpdateRoleData(missionSceneData.RoleContainerData);
                        (_battleDatas[i] as MultiBattleSceneData).Update(missionSceneData);
                        _fightData = _battleDatas[i] as MultiBattleSceneData;
                        return;
                    }
                }
            }

        }

        public MultiBattleSceneData GetCurrentBattleData()
        {

            return _fightData;
        }

        /// <summary>
        /// Clears the current scene, so Run returns at once until another scene is chosen.
        /// </summary>
        public void SetFightData()
        {
            _fightData = null;
        }

        //初始化多人battle的synchrodata
        public void InitSynchroData(ErlArray _array)
        {
            // Holds one entry per server frame plus a closing entry. Each frame's time is
            // multiplied by SERVER_FRAME_TO_CLIENT_FRAME so that Frame is in client frames. Only
            // player entries whose second element is a byte array are decoded.
            _serverSynchroData = new SynchroData[_array.Value.Length + 1];
            ErlArray entry, playerEntries;
            SynchroPlayerData data;
            // With an empty input this stays 0, and the array holds only the closing entry.
            int maxTime = 0;
            for (int i = 0; i < _array.Value.Length; i++)
            {
                entry = _array.Value[i] as ErlArray;
                _serverSynchroData[i] = new SynchroData(SynchroData.SERVER_FRAME_TO_CLIENT_FRAME * (entry.Value[0] as ErlInt).Value);
                maxTime = Math.Max(_serverSynchroData[i].Frame, maxTime);
                playerEntries = entry.Value[1] as ErlArray;
                for (int j = 0; j < playerEntries.Value.Length; j++)
                {
                    if (((playerEntries.Value[j] as ErlArray).Value[1]) is ErlByteArray)
                    {
                        data = new SynchroPlayerData();
                        data.BytesRead(((playerEntries.Value[j] as ErlArray).Value[1] as ErlByteArray).Value);
                        _serverSynchroData[i].PlayerDatas.Add(data);
                    }
                }
            }
            // maxTime already holds frames, so the closing entry comes 100 frames after the last
            // one; a largest frame of 60 gives 160.
            _serverSynchroData[_serverSynchroData.Length - 1] = new SynchroData(maxTime + 100);
        }

        /// <summary>
        /// 获得所有battle中的攻方container
        /// </summary>
        public List<BattleRoleContainerData> GetAllAttackerContainerData()
        {
            // Null slots are kept so that list position matches team slot.
            List<BattleRoleContainerData> attackerContainers = new List<BattleRoleContainerData>();
            for (int i = 0; i < _multiAttackerContainerDatas.Length; i++)
            {
                attackerContainers.Add(_multiAttackerContainerDatas[i]);
            }
            return attackerContainers;
        }

        protected override void InitBattleData(ErlArray array)
        {
            // Builds one multi-player scene per entry, in server order; these are the candidates
            // the merge methods match against.
            _battleDatas = new MultiBattleSceneData[array.Value.Length];

            for (int i = 0; i < _battleDatas.Length; i++)
            {
                _battleDatas[i] = new MultiBattleSceneData();
                _battleDatas[i].Init(array.Value[i] as ErlArray);
            }
        }

        //对battledata转成对多人战斗准备的battlescene
        protected MultiBattleScene NewBattleScene(BattleSceneData sceneData,BattleDef.EBattleDataType battleDataType)
        {
            // Builds per-team lists that line up by slot: attackers at their slots, nulls for
            // empty slots, and the defender only at BOSS_INDEX. For teams [A, empty, C], the
            // attack lists are [A, null, C], the defense lists are [null, scene, null], and the
            // attack score is A's plus C's fight score.
            List<BattleRoleContainerData> attackerContainers = GetAllAttackerContainerData();
            int fightSource = 0;
            List<BattleRoleData[]> attackDatasList = new List<BattleRoleData[]>();
            List<GhostData[]> attackGhostList = new List<GhostData[]>();

            for (int i = 0; i < attackerContainers.Count; i++)
            {
                if (attackerContainers[i] != null)
                {
                    fightSource += attackerContainers[i].FightSource;
                    attackDatasList.Add(attackerContainers[i].RoleDatas);
                    attackGhostList.Add(attackerContainers[i].GhostDatas);
                }
                else
                {
                    attackDatasList.Add(null);
                    attackGhostList.Add(null);
                }
            }

            List<BattleRoleData[]> defenseDatasList = new List<BattleRoleData[]>();
            List<GhostData[]> defenseGhostList = new List<GhostData[]>();

            for (int i = 0; i < attackerContainers.Count; i++)
            {
                if (i == BOSS_INDEX)
                {
                    defenseDatasList.Add(sceneData.RoleContainerData.RoleDatas);
                    defenseGhostList.Add(sceneData.RoleContainerData.GhostDatas);
                }
                else
                {
                    defenseDatasList.Add(null);
                    defenseGhostList.Add(null);
                }
            }

            BattleDef.EBattleSceneType type = sceneData.Type;
            int allFightScore = fightSource; //battleScene本身没有总积分，在conatiner中
            int seed = sceneData.Seed;
            int maxRound = sceneData.MaxRound;
            BattleDef.EFormationType formationType = sceneData.FormationType;
            BattleDef.EFormationDirection formationDirection = sceneData.FormationDirection;

            MultiBattleScene battleScene = new MultiBattleScene();
            battleScene.InitMultiBattle(attackDatasList, attackGhostList, defenseDatasList, defenseGhostList, battleDataType, type, allFightScore, sceneData.RoleContainerData.FightSource, seed, maxRound, formationType, formationDirection, false, _mineTeamIndex);
            return battleScene;
        }

        public override void Run(BattleDef.EBattleDataType battleDataType)
        {

            // With no current scene nothing runs and no result is stored.
            if (_fightData == null)
            {
                return;
            }

            MultiBattleScene battleScene = null;
            // The scene is built and started on the first pass only, with every server frame,
            // including the closing one, queued as an action; later passes only update it. The
            // loop stops only when the battle is over and its result is something other than none.
            do
            {
                if (battleScene == null)
                {
                    battleScene = NewBattleScene(_fightData, battleDataType);

                    for (int i = 0; i < _serverSynchroData.Length; i++)
                    {
                        battleScene.AddAction(_serverSynchroData[i]);
                    }

                    battleScene.Start();
                }
                battleScene.Update();
            } while (battleScene.IsOver == false || battleScene.Result == BattleDef.ECampType.none);

            // After the loop, the result is stored and the battle counter advances before star
            // conditions are evaluated.
            FightOver(battleScene);
            _result = battleScene.Result;
            battleScene = null;
            _battleIndex++;
            StarCondition();
        }
    }
}
