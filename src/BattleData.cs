/*
 * Holds and plays a battle made of one or more scenes fought in sequence by one attacker line-up.
 * A subclass Init builds the attacker container and the per-scene array, and InitOrders loads
 * recorded commands per scene. Run then creates each scene with NewBattleScene, drives it to a
 * result, and folds its totals and attacker state back in through FightOver. It stops early on a
 * defense win and grades stars with StarCondition, and the getters expose the accumulated results
 * afterwards.
 */
using System;
using System.Collections.Generic;
using AppDto;

namespace BattleSystem
{
    // "Abstract class for future use polymorphic"
    // Init have to be inherited by all subclasses.
    public abstract class BattleData : ICloneable
    {
        public abstract void Init(ErlArray array);

        // battle index, used for get battleDatas by index
        protected int _battleIndex;
        /// <summary>
        /// Attackers that died in any finished scene, one entry per Uid through AddDead.
        /// </summary>
        protected List<BattleRole> _deadList = new List<BattleRole>();
        /// <summary>
        /// Sum of CurrentRound over every finished scene.
        /// </summary>
        protected int _allRound;

        /// <summary>
        /// Per-scene recorded commands filled by InitOrders; the outer index is the scene index,
        /// and all four lists stay null until InitOrders runs.
        /// </summary>
        protected List<List<BattleAutoCmd>> _autosOrderList;
        protected List<List<BattleSkillCmd>> _angerSkillsOrderList;
        protected List<List<GhostBattleSkillCmd>> _ghostSkillsOrderList;
        protected List<List<BattleSkillCmd>> _shapeChangeSkillsOrderList;

        protected bool _isAuto;
        /// <summary>
        /// Attacker line-up shared by all scenes; NewBattleScene reads its RoleDatas and FightOver
        /// passes each finished scene's attackers to its UpdateRoleData.
        /// </summary>
        protected BattleRoleContainerData _attackerContainerData;
        // battle and side data, every battle has serveral side data
        protected BattleSceneData[] _battleDatas;
        /// <summary>
        /// Result of the most recently finished scene, which after Run is the last scene played.
        /// </summary>
        protected BattleDef.ECampType _result;
        /// <summary>
        /// One entry per finished scene, appended in scene order by FightOver.
        /// </summary>
        protected List<List<BattleSkillCmd>> _useAngerSkillList = new List<List<BattleSkillCmd>>();
        /// <summary>
        /// Kept sorted by descending resultNum by InitStarCondition, so StarCondition can treat
        /// equal resultNum entries as one contiguous group.
        /// </summary>
        protected List<ResultConditionConfig> _starConditionList = new List<ResultConditionConfig>();
        /// <summary>
        /// Highest resultNum whose group fully passed in StarCondition; stays 0 if none passed or
        /// none were checked.
        /// </summary>
        protected int _starNum;

        /// <summary>
        /// Per-camp hurt summed by FightOver across finished scenes.
        /// </summary>
        protected int _allAttackHurt;
        protected int _allDefenseHurt;

        protected BattleDef.ECampType _webServerResult;

        /// <summary>
        /// Attacker and defender arrays of the last finished scene; null before any scene finishes.
        /// </summary>
        protected BattleRole[] _lastAttackers;
        protected BattleRole[] _lastDefensers;

        protected int _startDeathCount;
        /// <summary>
        /// Dead defenders summed over finished scenes by FightOver.
        /// </summary>
        protected int _endDeathCount;

        public int EndDeathCount
        {
            get
            {
                return _endDeathCount;
            }
        }

        public int AllRound
        {
            get
            {
                return _allRound;
            }
        }

        /// <summary>
        /// 0 means there are no star conditions; otherwise the value is at least 1. If every group
        /// failed (_starNum 0), it still reports 1, and a passing group with resultNum 3 reports 3.
        /// </summary>
        public virtual int ResultNum
        {
            get
            {
                if (_starConditionList.Count == 0)
                    return 0;
                return Math.Max(1, _starNum);
            }
        }

        public virtual BattleDef.ECampType Result
        {
            get
            {
                return _result;
            }
        }

        public int AllAttackHurt
        {
            get
            {
                return _allAttackHurt;
            }
        }

        public int AllDefenseHurt
        {
            get
            {
                return _allDefenseHurt;
            }
        }

        public BattleRole[] LastAttackers
        {
            get
            {
                return _lastAttackers;
            }
        }

        public BattleRole[] LastDefensers
        {
            get
            {
                return _lastDefensers;
            }
        }

        public int BattleIndex
        {
            get
            {
                return _battleIndex;
            }
        }

        /// <summary>
        /// Concatenates each scene's RoleDatas in scene order, reallocating and copying at every
        /// scene; e.g. scenes with 3 and 2 roles give 5 entries, with the first scene's 3 first. It
        /// returns null when there are no scenes and leaves out the attacker container.
        /// </summary>
        public BattleRoleData[] GetAllRoleDatas()
        {
            BattleRoleData[] ret = null;
            BattleRoleData[] allRoleDatas = null;
            BattleRoleData[] sceneRoleDatas = new BattleRoleData[0];
            if (_battleDatas != null)
                foreach (BattleSceneData battleData in _battleDatas)
                {
                    sceneRoleDatas = battleData.RoleContainerData.RoleDatas;
                    ret = new BattleRoleData[allRoleDatas == null ? sceneRoleDatas.Length : sceneRoleDatas.Length + allRoleDatas.Length];
                    if (allRoleDatas != null)
                        Array.Copy(allRoleDatas, ret, allRoleDatas.Length);
                    Array.Copy(sceneRoleDatas, 0, ret, allRoleDatas == null ? 0 : allRoleDatas.Length, sceneRoleDatas.Length);
                    allRoleDatas = ret;
                }
            return allRoleDatas;
        }

        /// <summary>
        /// Same concatenation as GetAllRoleDatas, but scenes whose GhostDatas is null are skipped;
        /// the result is null when no scene has ghosts.
        /// </summary>
        public GhostData[] GetAllGhostDatas()
        {
            GhostData[] ret = null;
            GhostData[] allGhostDatas = null;
            GhostData[] sceneGhostDatas = new GhostData[0];
            if (_battleDatas != null)
                foreach (BattleSceneData battleData in _battleDatas)
                {
                    sceneGhostDatas = battleData.RoleContainerData.GhostDatas;
                    if (sceneGhostDatas != null)
                    {
                        ret = new GhostData[allGhostDatas == null ? sceneGhostDatas.Length : sceneGhostDatas.Length + allGhostDatas.Length];
                        if (allGhostDatas != null)
                            Array.Copy(allGhostDatas, ret, allGhostDatas.Length);
                        Array.Copy(sceneGhostDatas, 0, ret, allGhostDatas == null ? 0 : allGhostDatas.Length, sceneGhostDatas.Length);
                        allGhostDatas = ret;
                    }
                }
            return allGhostDatas;
        }

        /// <summary>
        /// No range check, so an index outside 0 to Length-1 throws IndexOutOfRangeException; the
        /// indexer below behaves the same.
        /// </summary>
        public BattleRoleData[] GetRoleDatas(int index)
        {
            return _battleDatas[index].RoleContainerData.RoleDatas;
        }

        public BattleSceneData this[int i]
        {
            get
            {
                return _battleDatas[i];
            }
        }

        /// <summary>
        /// Replaces the scene array directly, bypassing Init and InitBattleData; the attacker
        /// container and order lists are left unchanged.
        /// </summary>
        public void Test(BattleSceneData[] battleDatas)
        {
            _battleDatas = battleDatas;
        }

        /// <summary>
        /// 0 until a scene array has been built.
        /// </summary>
        public int Length
        {
            get
            {
                if (_battleDatas != null)
                    return _battleDatas.Length;
                return 0;
            }
        }

        /// <summary>
        /// Write-only; its value goes to every BattleScene that NewBattleScene creates, so it must
        /// be set before Run.
        /// </summary>
        public bool IsAuto
        {
            set { _isAuto = value; }
        }

        public BattleRoleContainerData GetAttackerContainerData()
        {
            return _attackerContainerData;
        }

        public virtual void Run(BattleDef.EBattleDataType battleDataType)
        {
            // With no scene array, Run plays nothing and skips star grading.
            if (_battleDatas == null)
                return;
            BattleScene scene = null;

            // Each pass either creates and starts the scene at _battleIndex, or advances the scene
            // in progress by one Update. A scene counts as finished only when IsOver is true and
            // its Result is not none.
            while (_battleIndex < _battleDatas.Length)
            {
                if (scene == null)
                {
                    scene = NewBattleScene(_battleDatas[_battleIndex], battleDataType);

                    // Orders are applied only where a list exists for the scene index; e.g. two
                    // auto lists and three scenes leave scene 2 without one. These checks read
                    // every order list's Count, so InitOrders must have run for these data types.
                    if (battleDataType != BattleDef.EBattleDataType.SilkRoad
                        && battleDataType != BattleDef.EBattleDataType.Challenge)
                    {   //SilkRoad和Challenge不需要添加自动技能等
                        if (_battleIndex < _autosOrderList.Count)
                        {
                            scene.SetAutoList(_autosOrderList[_battleIndex]);
                        }
                        if (_battleIndex < _angerSkillsOrderList.Count)
                        {
                            scene.SetTempAngerSkillList(_angerSkillsOrderList[_battleIndex]);
                        }

                        if (_battleIndex < _ghostSkillsOrderList.Count)
                        {
                            scene.SetTempGhostSkillList(_ghostSkillsOrderList[_battleIndex]);
                        }

                        if (_battleIndex < _shapeChangeSkillsOrderList.Count)
                        {
                            scene.SetTempShapeChangeSkillList(_shapeChangeSkillsOrderList[_battleIndex]);
                        }
                    }

                    scene.Start();
                }
                scene.Update();

                if (scene.IsOver && scene.Result != BattleDef.ECampType.none)
                {
                    // FightOver must run before the next scene is created, because NewBattleScene
                    // reads the attacker container it updates.
                    FightOver(scene);
                    _result = scene.Result;
                    scene = null;
                    _battleIndex++;
                    // A defense win ends the battle early; with three scenes, a win then a loss
                    // leaves _battleIndex at 2, the third scene unplayed and Result set to
                    // defense.
                    if (_result == BattleDef.ECampType.eCampType_Defense)
                        break;
                }
            }
            // Runs whether the loop finished every scene or stopped on a defense win.
            StarCondition();

            return;
        }

        /// <summary>
        /// A linear scan by Uid stores a role reported more than once only once, so GetDeadNum
        /// counts distinct roles.
        /// </summary>
        public void AddDead(BattleRole role)
        {
            for (int i = 0; i < _deadList.Count; i++)
            {
                if (_deadList[i].Uid == role.Uid)
                    return; // 已添加
            }

            _deadList.Add(role);
        }

        public int GetDeadNum()
        {
            return _deadList.Count;
        }

        public List<List<BattleSkillCmd>> GetUseAngerSkillList()
        {
            return _useAngerSkillList;
        }

        /// <summary>
        /// Reads four sections in fixed order: auto, anger skill, ghost skill and shape-change
        /// skill commands. Each section is an int scene count, then for each scene an int command
        /// count followed by that many commands read by BytesRead. E.g. 2, 1, cmd, 0 gives two
        /// scene lists, the first with one command and the second empty. The writer must use the
        /// same layout, and every call replaces all four lists.
        /// </summary>
        public void InitOrders(ByteBuffer data)
        {
            int keyCount = data.readInt();
            _autosOrderList = new List<List<BattleAutoCmd>>();
            List<BattleAutoCmd> autoList = null;
            BattleAutoCmd autoCmd = null;
            int valueCount = 0;
            for (int i = 0; i < keyCount; i++)
            {
                valueCount = data.readInt();
                autoList = new List<BattleAutoCmd>();
                for (int j = 0; j < valueCount; j++)
                {
                    autoCmd = new BattleAutoCmd();
                    autoCmd.BytesRead(data);
                    autoList.Add(autoCmd);
                }
                _autosOrderList.Add(autoList);
            }

            keyCount = data.readInt();
            _angerSkillsOrderList = new List<List<BattleSkillCmd>>();
            List<BattleSkillCmd> angerList = null;
            BattleSkillCmd angerCmd = null;
            for (int i = 0; i < keyCount; i++)
            {
                valueCount = data.readInt();
                angerList = new List<BattleSkillCmd>();
                for (int j = 0; j < valueCount; j++)
                {
                    angerCmd = new BattleSkillCmd();
                    angerCmd.BytesRead(data);
                    angerCmd.IsDecrAnger = true; //重新演算怒气值
                    angerList.Add(angerCmd);
                }
                _angerSkillsOrderList.Add(angerList);
            }

            keyCount = data.readInt();
            _ghostSkillsOrderList = new List<List<GhostBattleSkillCmd>>();
            List<GhostBattleSkillCmd> ghostList = null;
            GhostBattleSkillCmd ghostCmd = null;
            for (int i = 0; i < keyCount; i++)
            {
                valueCount = data.readInt();
                ghostList = new List<GhostBattleSkillCmd>();
                for (int j = 0; j < valueCount; j++)
                {
                    ghostCmd = new GhostBattleSkillCmd();
                    ghostCmd.BytesRead(data);
                    ghostCmd.IsResetCD = true; //重新演算CD
                    ghostList.Add(ghostCmd);
                }
                _ghostSkillsOrderList.Add(ghostList);
            }

            keyCount = data.readInt();
            _shapeChangeSkillsOrderList = new List<List<BattleSkillCmd>>();
            List<BattleSkillCmd> shapeList = null;
            BattleSkillCmd shapeCmd = null;
            for (int i = 0; i < keyCount; i++)
            {
                valueCount = data.readInt();
                shapeList = new List<BattleSkillCmd>();
                for (int j = 0; j < valueCount; j++)
                {
                    shapeCmd = new BattleSkillCmd();
                    shapeCmd.BytesRead(data);
                    shapeCmd.IsDecrAnger = true; //重新演算怒气值
                    shapeList.Add(shapeCmd);
                }
                _shapeChangeSkillsOrderList.Add(shapeList);
            }
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: value fields such as _battleIndex and the totals
        /// are copied, while the clone shares the lists, arrays and attacker container with this
        /// instance.
        /// </summary>
        public Object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 如果有特殊战斗数据处理，则可以重写
        /// </summary>
        /// <param name="sceneData"></param>
        /// <returns></returns>
        protected virtual BattleScene NewBattleScene(BattleSceneData sceneData, BattleDef.EBattleDataType battleDataType)
        {
            // Attackers, their ghosts and fight source come from the shared attacker container;
            // defenders, ghosts, fight source, seed, round limit and formation come from the given
            // scene's data.
            var attackers = _attackerContainerData.RoleDatas;
            var defensers = sceneData.RoleContainerData.RoleDatas;

            var attackerGhost = _attackerContainerData.GhostDatas;
            var defenserGhost = sceneData.RoleContainerData.GhostDatas;

            var battleType = sceneData.Type;
            var selfMissionLocation = _attackerContainerData.FightSource;
            var enemyMissionLocation = sceneData.RoleContainerData.FightSource;
            var seed = sceneData.Seed;
            var maxRound = sceneData.MaxRound;
            var formationType = sceneData.FormationType;
            var formationDirection = sceneData.FormationDirection;
            return new BattleScene(attackers, attackerGhost, defensers, defenserGhost, battleDataType, battleType, selfMissionLocation,
                enemyMissionLocation, seed, maxRound, formationType, formationDirection, _isAuto);
        }

        protected void FightOver(BattleScene scene)
        {
            _allRound += scene.CurrentRound;
            _allAttackHurt += scene.GetCampHurt(BattleDef.ECampType.eCampType_Attack);
            _allDefenseHurt += scene.GetCampHurt(BattleDef.ECampType.eCampType_Defense);

            // The skill command list is stored before RemoveAllBuffer, and the attackers are read
            // only after that call has run on the scene.
            _useAngerSkillList.Add(scene.GetBattleSkillCmdList());
            scene.RemoveAllBuffer();

            // 下场更新上下场斗数据,所有下场数据代替上一场已存活角色数据链
            BattleRole[] roleArr = scene.AllAttacker.ToArray();
            if (_attackerContainerData != null)
            {
                _attackerContainerData.UpdateRoleData(roleArr);
            }
            // Dead attackers go to _deadList, where AddDead drops repeats by Uid.
            for (int i = 0; i < roleArr.Length; i++)
            {
                if (roleArr != null && roleArr[i].IsDead())
                {
                    AddDead(roleArr[i]);
                }
            }

            _lastAttackers = scene.Attackers;
            _lastDefensers = scene.Defensers;
            int deadNum = 0;
            // Only a count of dead defenders is kept; e.g. 2 dead in the first scene and 3 in the
            // second leave _endDeathCount at 5.
            roleArr = scene.AllDefenser.ToArray();
            for (int i = 0; i < roleArr.Length; i++)
            {
                if (roleArr != null && roleArr[i].IsDead())
                {
                    deadNum++;
                }
            }
           
            _endDeathCount += deadNum;

        }

        /// <summary>
        /// Walks the sorted list in groups of equal resultNum. A failed Check marks the group
        /// failed and skips its later checks; at the end of a group that did not fail, _starNum
        /// takes its resultNum and the walk stops. E.g. with resultNums 3, 3, 2 and one 3 failing,
        /// group 2 is checked and, if it passes, _starNum becomes 2.
        /// </summary>
        protected void StarCondition()
        {
            List<int> failList = new List<int>();
            int resultNum = 0;
            for (int i = 0; i < _starConditionList.Count; i++)
            {
                resultNum = _starConditionList[i].resultNum;
                if (!failList.Contains(resultNum) && !_starConditionList[i].Check(this))
                {
                    failList.Add(resultNum);
                }
                // The end of the list or a different resultNum in the next entry marks the last
                // entry of the current group.
                if (i == _starConditionList.Count - 1 || resultNum != _starConditionList[i + 1].resultNum)
                {
                    if (!failList.Contains(resultNum))
                    {
                        _starNum = resultNum;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Each element's string value is a ResultConditionConfig id. Entries are appended to what
        /// the list already holds, then the whole list is sorted by descending resultNum, which
        /// StarCondition's group walk relies on.
        /// </summary>
        protected void InitStarCondition(ErlArray array)
        {
            for (int i = 0; i < array.Value.Length; i++)
            {
                _starConditionList.Add(Config.get<ResultConditionConfig>(array.Value[i].getValueString()));
            }
            _starConditionList.Sort(delegate(ResultConditionConfig x, ResultConditionConfig y)
            {
                return x.resultNum > y.resultNum ? -1 : x.resultNum == y.resultNum ? 0 : 1;
            });
        }

        /// <summary>
        /// Subclasses build _battleDatas from the scene array, one element per scene.
        /// </summary>
        protected abstract void InitBattleData(ErlArray array);
    }
}
