/*
 * Runs a battle in which several attack teams fight several defense teams, one of which is treated
 * as the boss, on top of a single-team BattleScene. The base class works on single fields such as
 * _attackers, _defensers and the ghost data arrays, so this class points those fields at one team
 * at a time before it calls base logic or runs a ghost skill. Anger, shape-change and ghost
 * requests from this client are not applied at once: they go out through SynchroToServer as an
 * event, and come back through the three Synchro callbacks, which queue the commands. Update
 * advances frames only as far as Synchro lets it, so play waits for received actions. State for
 * each team (ghost rounds, power points, the ghost skill now playing) lives in lists indexed by
 * team, and the _mineIndex team is mirrored into the base fields. InitMultiBattle must run before
 * Update.
 */
using System;
using System.Collections.Generic;
using FFramework.Tools;
using FFramework.Core;

namespace BattleSystem
{
    public class MultiBattleScene : BattleScene
    {
        /// <summary>
        /// Role data for each team, in the same order as the live arrays in _multiAttackers and
        /// _multiDefenses and the ghost lists, because all of them are read with the same team
        /// index.
        /// </summary>
        private List<BattleRoleData[]> _multiAttackRoleDatas;
        private List<BattleRoleData[]> _multiDefenseRoleDatas;
        private List<GhostData[]> _multiAttackGhostDatas;
        private List<GhostData[]> _multiDefenseGhostDatas;
        /// <summary>
        /// Index of the defense team used as the boss. InitMultiBattle sets it to the last non-null
        /// defense entry, and it stays 1 only if every entry is null.
        /// </summary>
        private int _bossIndex = 1;
        /// <summary>
        /// Live role arrays, one per attack team and FIGHT_LENGTH slots long. UpdateSubsitution
        /// writes finished substitutes into them through Substitution.MultiIndex.
        /// </summary>
        private List<BattleRole[]> _multiAttackers;
        public List<BattleRole[]> MultiAttackers
        {
            get { return _multiAttackers; }
        }
        private List<BattleRole[]> _multiDefenses;
        /// <summary>
        /// Round in which each team's ghost skill last fired, indexed by team.
        /// CheckGhostBattleSkill allows a skill only while this value is below _currentRound, so
        /// each team gets at most one ghost skill per round.
        /// </summary>
        private List<int> _lastAttackGhostRounds;
        private List<int> _lastDefenseGhostRounds;
        /// <summary>
        /// Ghost whose skill is playing for each team, or null. It gets one slot per attack team,
        /// and UpdateGhostBattleSkill fills it at the index from GetGhostDataIndex.
        /// </summary>
        private List<GhostData> _currentGhostDatas;
        /// <summary>
        /// Power points for each team, capped at Max_POWER_POINT by AddPowerPoint.
        /// CanUseShapeChangeSkill needs a team's value to equal that cap exactly.
        /// </summary>
        private List<int> _attackerPowerPoints;
        private List<int> _defenserPowerPoints;
        /// <summary>
        /// Holds the actions received for playback and decides, frame by frame, whether Update may
        /// advance.
        /// </summary>
        private Synchro _synchro;
        /// <summary>
        /// Index of this client's attack team. It selects which team is mirrored into the base
        /// fields and whose turns are counted.
        /// </summary>
        private int _mineIndex;
        public int MineIndex
        {
            get 
            {
                return _mineIndex;
            }
        }
        /// <summary>
        /// Turns taken in the current round that count for this client. It uses the same rule as
        /// _mineActionCount and is reset to 0 by CountRound.
        /// </summary>
        private int _mineActionIndex;
        /// <summary>
        /// Overridden so that callers see this client's progress through the round rather than the
        /// position in the shared _actionList.
        /// </summary>
        public override int ActionIndex
        {
            get 
            {
                return _mineActionIndex;
            }
        }
        /// <summary>
        /// Number of action-list slots that count for this client: its own attack roles plus every
        /// defense role, as counted by AddActionList.
        /// </summary>
        private int _mineActionCount;
        public override int ActionListCount
        {
            get 
            {
                return _mineActionCount;
            }
        }

        /// <summary>
        /// Builds every team and must be called once before Update. The ghost lists are read with
        /// the same index as the role lists, so each ghost list needs at least as many entries as
        /// its role list.
        /// </summary>
        public void InitMultiBattle(List<BattleRoleData[]> attackRoles, List<GhostData[]> attackGhostDatas,
            List<BattleRoleData[]> defenseRoles, List<GhostData[]> defenseGhostDatas,
            BattleDef.EBattleDataType battleDataType,
            BattleDef.EBattleSceneType type, int myFightSource, int enemyFightSource, int randomSeed,
            int maxRound, BattleDef.EFormationType formationType, BattleDef.EFormationDirection formationDirection,
            bool isAuto = false, int myIndex = 1)
        {
            BattleLog.Debug("randomSeed:" + randomSeed);
            // A seeded generator, so random choices such as the attack team picked in
            // GetEnemyRoleDatas repeat for the same seed and the same order of calls.
            Random = new Random1Util(randomSeed);
            // The three callbacks are how actions received through Synchro reach the scene: ghost
            // skill, anger skill and shape change, in that order.
            _synchro = new Synchro(AddGhostBattleSkillSynchro, AddAngerSkillSynchro, AddShapeChangeSkillSynchro);
            _maxRound = maxRound;
            _type = type;
            _battleDataType = battleDataType;
            _formationType = formationType;
            _formationDirection = formationDirection;
            _isAuto = isAuto;
            _multiAttackRoleDatas = attackRoles;
            _multiDefenseRoleDatas = defenseRoles;
            _mineIndex = myIndex;

            // Formation config is looked up by the enum's number written as a string; points1 and
            // points2 are the two sides' position sets.
            FormationConfig config = Config.get<FormationConfig>(((int)formationType).ToString());
            _multiAttackGhostDatas = attackGhostDatas;
            _multiDefenseGhostDatas = defenseGhostDatas;
            _lastAttackGhostRound = _currentRound;
            _attackerPostions = config.points1;
            _defensePostions = config.points2;
            // Facing right swaps the two position sets, so the attackers take points2.
            if (_formationDirection == BattleDef.EFormationDirection.right)
            {
                _attackerPostions = config.points2;
                _defensePostions = config.points1;
            }
            _currentGhostDatas = new List<GhostData>();
            _multiAttackers = new List<BattleRole[]>();
            _attackerPowerPoints = new List<int>();
            _defenserPowerPoints = new List<int>();

            // A fresh array is assigned to _attackers before InitBattleRole runs, so whatever the
            // base AddAttacker writes into _attackers lands in this team's array, which is then
            // stored. Each team also gets an empty ghost slot and 0 power.
            for (int i = 0; i < attackRoles.Count; i++)
            {
                _attackers = new BattleRole[BattleRoleContainerData.FIGHT_LENGTH];
                InitBattleRole(_multiAttackRoleDatas[i], true);
                _multiAttackers.Add(_attackers);
                _currentGhostDatas.Add(null);
                _attackerPowerPoints.Add(0);
            }
            _multiDefenses = new List<BattleRole[]>();
            for (int j = 0; j < defenseRoles.Count; j++)
            {
                _defensers = new BattleRole[BattleRoleContainerData.FIGHT_LENGTH];
                InitBattleRole(_multiDefenseRoleDatas[j], false);
                _multiDefenses.Add(_defensers);
                _defenserPowerPoints.Add(0);
                // The last non-null entry wins. For example, with defense roles [null, data, null]
                // the boss index becomes 1.
                if (defenseRoles[j] != null)
                {
                    _bossIndex = j;
                }
            }

            #region 控制先手

            // In this mode attackers always go first, and the action list is built slot by slot
            // across teams. With three attack teams it runs team0 slot0, team1 slot0, team2 slot0,
            // team0 slot1 and so on, followed by all defense slots in the same pattern. The base
            // single-team defense fields are then pointed at the boss.
            if (_battleDataType == BattleDef.EBattleDataType.MultiPVEMulti)
            {
                _isAttackerFirst = true;
                for (int k = 0; k < BattleRoleContainerData.FIGHT_LENGTH; k++)
                {
                    AddActionList(_multiAttackers, k);
                }
                for (int t = 0; t < BattleRoleContainerData.FIGHT_LENGTH; t++)
                {
                    AddActionList(_multiDefenses, t);
                }
                _defensers = _multiDefenses[_bossIndex];
                _defenseGhostDatas = _multiDefenseGhostDatas[_bossIndex];
                _defenseRoleDatas = _multiDefenseRoleDatas[_bossIndex];
            }
            else
            {
                // In other modes no action list is built here, and the attackers move first only
                // when their fight source is at least the enemy's, so a tie goes to the attackers.
                if (myFightSource >= enemyFightSource)
                {
                    _isAttackerFirst = true;
                }
            }

            #endregion 

            InitGhostRound();
        }

        /// <summary>
        /// Gives every team a ghost round equal to _currentRound. Since CheckGhostBattleSkill needs
        /// the stored round to be below _currentRound, no ghost can fire until the round advances.
        /// </summary>
        protected void InitGhostRound()
        {
            _lastAttackGhostRounds = new List<int>();
            _lastDefenseGhostRounds = new List<int>();
            for (int i = 0; i < _multiAttackGhostDatas.Count; i++)
            {
                _lastAttackGhostRounds.Add(_currentRound);
            }
            for (int j = 0; j < _multiDefenseGhostDatas.Count; j++)
            {
                _lastDefenseGhostRounds.Add(_currentRound);
            }
        }

        /// <summary>
        /// Returns 0 until InitMultiBattle has created the Synchro.
        /// </summary>
        public int GetLastFrame()
        {
            if (_synchro != null)
            {
                return _synchro.GetLastFrame();
            }
            return 0;
        }

        /// <summary>
        /// Searches the flat base lists, not the team arrays. A substitute appears in them only
        /// after UpdateSubsitution has finished its entry.
        /// </summary>
        public override bool HasBattleRole(BattleRole battleRole)
        {
            int index = _allAttacker.IndexOf(battleRole);
            if (index >= 0)
            {
                return true;
            }
            index = _allDefenser.IndexOf(battleRole);
            if (index >= 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skips a null array, null entries and roles whose data is already dead. Roles go through
        /// the base AddAttacker or AddDefenser with true as the second argument, while substitutes
        /// later use false.
        /// </summary>
        protected void InitBattleRole(BattleRoleData[] _datas, bool isAttack)
        {
            if (_datas == null)
            {
                return;
            }
            for (int i = 0; i < _datas.Length; i++)
            {
                if (_datas[i] != null && !_datas[i].IsDead)
                {
                    if (isAttack)
                    {
                        AddAttacker(_datas[i], true);
                    }
                    else
                    {
                        AddDefenser(_datas[i], true);
                    }
                }
            }
        }

        /// <summary>
        /// For one slot index, appends one entry per team in team order and keeps null for an empty
        /// slot. The position of a role in the action list therefore follows its team and slot.
        /// </summary>
        protected void AddActionList(List<BattleRole[]> datas, int index)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (datas[i][index] != null)
                {
                    // A slot counts for this client when it is this client's attack team, or when
                    // it is any defense role. UpdateActionList uses the same rule when it raises
                    // _mineActionIndex, so the two values stay comparable.
                    if (i == _mineIndex && datas[i][index].CampType == BattleDef.ECampType.eCampType_Attack)
                    {
                        _mineActionCount++;
                    }
                    else if (datas[i][index].CampType == BattleDef.ECampType.eCampType_Defense)
                    {
                        _mineActionCount++;
                    }
                    _actionList.Add(datas[i][index]);
                }
                else
                {
                    _actionList.Add(null);
                }
            }
        }

        public void AddAction(SynchroData data)
        {
            _synchro.AddAction(data);
        }

        /// <summary>
        /// Each tick, Synchro sets how many frames to play. A frame advances only when Synchro's
        /// UpdateAction accepts the current frame; otherwise the tick stops there and the same
        /// frame is tried again next tick.
        /// </summary>
        public override void Update()
        {
            if (_isStart)
            {
                _synchro.SetPlaySpeed(_frame);
                for (int j = 0; j < _synchro.PlaySpeed; j++)
                {
                    if (!_synchro.UpdateAction(_frame))
                    {
                        return;
                    }
                    _frame++;
                    // Moves returning to position are updated before the frame's actions, and
                    // their completion is passed on to the base UpdateAction.
                    bool isMoveOver = UpdateMoveBack();
                    UpdateAction(isMoveOver);
                } 
            }
        }

        /// <summary>
        /// A linear search that returns the team index holding the role, or -1. Only the attack and
        /// defense camps select a list to search.
        /// </summary>
        public int GetBattleRoleTeamIndex(BattleRole role, BattleDef.ECampType type)
        {
            List<BattleRole[]> datas = null;
            if (type == BattleDef.ECampType.eCampType_Attack)
            {
                datas = _multiAttackers;
            }
            else if (type == BattleDef.ECampType.eCampType_Defense)
            {
                datas = _multiDefenses;
            }
            for (int i = 0; i < datas.Count; i++)
            {
                for (int j = 0; j < datas[i].Length; j++)
                {
                    if (datas[i][j] == role)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        #region 对战数据

        /// <summary>
        /// Returns the first role with the uid, searching attackers before defenders, or null. It
        /// reads the flat lists, so a substitute still entering is not found.
        /// </summary>
        public override BattleRole GetBattleRole(string uid)
        {
            if (_allAttacker != null)
            {
                for (int i = 0; i < _allAttacker.Count; i++)
                {
                    if (_allAttacker[i] != null && _allAttacker[i].Uid == uid)
                    {
                        return _allAttacker[i];
                    }
                }
            }
            if (_allDefenser != null)
            {
                for (int i = 0; i < _allDefenser.Count; i++)
                {
                    if (_allDefenser[i] != null && _allDefenser[i].Uid == uid)
                    {
                        return _allDefenser[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For attackers the base sum is run once per team by pointing _attackers and
        /// _attackGhostDatas at each team in turn; that leaves them on the last non-null team
        /// afterwards.
        /// </summary>
        public override int GetCampHurt(BattleDef.ECampType campType)
        {
            int hurt = 0;
            if (campType == BattleDef.ECampType.eCampType_Attack)
            {
                for (int i = 0; i < _multiAttackers.Count; i++)
                {
                    if (_multiAttackers[i] != null)
                    {
                        _attackers = _multiAttackers[i];
                        _attackGhostDatas = _multiAttackGhostDatas[i];
                        // The base sum reads _attackers and _attackGhostDatas, which were just
                        // pointed at team i, so each team's damage is added once.
                        hurt += base.GetCampHurt(campType);
                    }
                }
            }
            else
            {
                // Defense damage counts the boss team, plus any ghost skill damage from that team.
                BattleRole[] roles = _multiDefenses[_bossIndex];
                GhostData[] datas = _multiDefenseGhostDatas[_bossIndex];
                if (roles != null)
                {
                    for (int i = 0; i < roles.Length; i++)
                    {
                        if (roles[i] != null)
                        {
                            hurt += roles[i].AllHurt;
                        }
                    }
                }
                if (datas != null)
                {
                    for (int i = 0; i < datas.Length; i++)
                    {
                        if (datas[i] != null && datas[i].Skill != null)
                        {
                            hurt += datas[i].Skill.AllHurt;
                        }
                    }
                }
            }
            return hurt;
        }

        /// <summary>
        /// Covers only this client's team. For example, roles at 300/500 and 200/500 give 500/1000
        /// = 0.5. Dead roles still in the array count with their current HP.
        /// </summary>
        public float GetHPRatio()
        {
            int currHp = 0;
            int maxHp = 0;
            BattleRole[] roles = _multiAttackers[_mineIndex];
            for (int i = 0; i < roles.Length; i++)
            {
                if (roles[i] != null)
                {
                    currHp += roles[i].HP;
                    maxHp += roles[i].MaxHP;
                }
            }
            return currHp * 1.0f / maxHp;
        }

        #endregion 

        #region 怒气技能处理
        /// <summary>
        /// Walks the action list in order and looks at idle roles with AutoSkill set that are not
        /// under WarCry or Charm control.
        /// </summary>
        protected override void AddAutoAngerSkill()
        {
            BattleRole role = null;
            bool isUse = false;
            for (int i = 0; i < _actionList.Count; i++)
            {
                role = _actionList[i];
                if (role != null && !role.IsDead() &&
                    role.RoundState < BattleDef.ERoleRoundState.eRound_Attack &&
                    role.RoundState == BattleDef.ERoleRoundState.eRound_Idle &&
                    role.AutoSkill && !role.CheckControl(BattleDef.EControlType.WarCry) &&
                    !role.CheckControl(BattleDef.EControlType.Charm))
                {
                    // A defense role's anger skill is queued at once through the same path a
                    // received action uses, without sending a request.
                    if (role.CampType == BattleDef.ECampType.eCampType_Defense)
                    {
                        AddAngerSkillSynchro(role.Uid);
                    }
                    else
                    {
                        // Attack roles of other teams are skipped. For this client's team,
                        // AddAngerSkill only sends a sync request, and the skill is queued when
                        // Synchro delivers it back.
                        int index = GetBattleRoleTeamIndex(role, BattleDef.ECampType.eCampType_Attack);
                        if (index == _mineIndex)
                        {
                            isUse = AddAngerSkill(role, true);
                            if (isUse)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }
        #endregion 

        #region 仙灵技能处理
        /// <summary>
        /// Maps the uid to its team index, points the base ghost array for that camp at the team,
        /// and allows the skill only if the team's last ghost round is below the current round and
        /// this ghost has no Skill instance yet. For example, a last round of 2 in round 3 passes;
        /// after firing it is 3 and fails until round 4.
        /// </summary>
        protected override bool CheckGhostBattleSkill(BattleDef.ECampType campType, string uid)
        {
            int round = 0;
            GhostData[] datas = null;
            int index = GetGhostDataIndex(uid);
            if (campType == BattleDef.ECampType.eCampType_Attack)
            {
                _attackGhostDatas = _multiAttackGhostDatas[index];
                round = _lastAttackGhostRounds[index];
                datas = _attackGhostDatas;
            }
            else
            {
                _defenseGhostDatas = _multiDefenseGhostDatas[index];
                round = _lastDefenseGhostRounds[index];
                datas = _defenseGhostDatas;
            }
            if (datas != null && round < _currentRound)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    if (datas[i] != null && datas[i].Skill == null && datas[i].Uid == uid)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs in two phases. First, unless a story or a substitution is holding play, at most one
        /// due command is taken, scanning from the end of the list. Then every ghost skill that is
        /// playing is ticked.
        /// </summary>
        protected override bool UpdateGhostBattleSkill()
        {
            bool isPlay = false;
            int ghostIndex = -1;
            if (!_isWaitForStory && !IsSubstitution())
            {
                if (_tempGhostBattleSkillList.Count > 0)
                {
                    for (int i = _tempGhostBattleSkillList.Count - 1; i >= 0; i--)
                    {
                        if (_frame >= _tempGhostBattleSkillList[i].Frame)
                        {
                            ghostIndex = GetGhostDataIndex(_tempGhostBattleSkillList[i].Uid);
                            bool isCanTrigger = CheckGhostBattleSkill(_tempGhostBattleSkillList[i].CampType, _tempGhostBattleSkillList[i].Uid);
                            // A due command fires if the check passes or its IsResetCD flag is
                            // off. It is removed from the queue in either case.
                            if (isCanTrigger || !_tempGhostBattleSkillList[i].IsResetCD)
                            {
                                BattleDef.ECampType type = _tempGhostBattleSkillList[i].CampType;
                                if (type == BattleDef.ECampType.eCampType_Attack)
                                {
                                    // The round is stored for the ghost's own team; for this
                                    // client's team it is also mirrored into the base field.
                                    _lastAttackGhostRounds[ghostIndex] = _currentRound;
                                    if (ghostIndex == _mineIndex)
                                    {
                                        _lastAttackGhostRound = _currentRound;
                                    }
                                }
                                else
                                {
                                    _lastDefenseGhostRounds[ghostIndex] = _currentRound;
                                }
                                // Records the frame and round in which the skill actually fired.
                                _tempGhostBattleSkillList[i].Frame = _frame;
                                _tempGhostBattleSkillList[i].Round = _currentRound;
                                _currentGhostDatas[ghostIndex] = GetGhostData(_tempGhostBattleSkillList[i].Uid);
                                _currentGhostDatas[ghostIndex].InitSkill();
                                // The skill runs with the ghost's own attack team against the boss
                                // team, whichever camp issued it.
                                _currentGhostDatas[ghostIndex].Skill.Use(this, type, _multiAttackers[ghostIndex], _multiDefenses[_bossIndex]);
                                DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateActionIndex, this);
                            }
                            _tempGhostBattleSkillList.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            else
            {
                DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateActionIndex, this);
            }
            // A skill whose Update returns false has finished, and its slot is cleared. When this
            // client's slot clears, the base fields are pointed back at this team and the boss
            // before the next auto ghost skill is tried.
            for (int i = 0; i < _currentGhostDatas.Count; i++)
            {
                if (_currentGhostDatas[i] != null)
                {
                    isPlay = _currentGhostDatas[i].Skill.Update(this);
                    if (!isPlay)
                    {
                        _currentGhostDatas[i] = null;
                        if (i == _mineIndex)
                        {
                            _attackers = _multiAttackers[i];
                            _defensers = _multiDefenses[_bossIndex];
                            _attackGhostDatas = _multiAttackGhostDatas[i];
                            _defenseGhostDatas = _multiDefenseGhostDatas[_bossIndex];
                            AddAutoGhostSkill(i);
                        }
                    }
                }
            }
            return isPlay;
        }

        /// <summary>
        /// Returns the team index, not the position in the array. Attack lists are searched first,
        /// so a uid in both returns the attack index; the result is -1 if the uid is not found.
        /// </summary>
        private int GetGhostDataIndex(string uid)
        {
            for (int i = 0; i < _multiAttackGhostDatas.Count; i++)
            {
                if (_multiAttackGhostDatas[i] != null)
                {
                    for (int j = 0; j < _multiAttackGhostDatas[i].Length; j++)
                    {
                        if (_multiAttackGhostDatas[i][j] != null && _multiAttackGhostDatas[i][j].Uid == uid)
                        {
                            return i;
                        }
                    }
                }
            }
            for (int i = 0; i < _multiDefenseGhostDatas.Count; i++)
            {
                if (_multiDefenseGhostDatas[i] != null)
                {
                    for (int j = 0; j < _multiDefenseGhostDatas[i].Length; j++)
                    {
                        if (_multiDefenseGhostDatas[i][j] != null && _multiDefenseGhostDatas[i][j].Uid == uid)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Any uid not found in an attack list, including an unknown one, is reported as Defense.
        /// </summary>
        private BattleDef.ECampType GetGhostDataCampType(string uid)
        {
            for (int i = 0; i < _multiAttackGhostDatas.Count; i++)
            {
                if (_multiAttackGhostDatas[i] != null)
                {
                    for (int j = 0; j < _multiAttackGhostDatas[i].Length; j++)
                    {
                        if (_multiAttackGhostDatas[i][j] != null && _multiAttackGhostDatas[i][j].Uid == uid)
                        {
                            return BattleDef.ECampType.eCampType_Attack;
                        }
                    }
                }
            }
            return BattleDef.ECampType.eCampType_Defense;
        }

        /// <summary>
        /// Same search order as GetGhostDataIndex, returning the ghost itself or null.
        /// </summary>
        public override GhostData GetGhostData(string uid)
        {
            for (int i = 0; i < _multiAttackGhostDatas.Count; i++)
            {
                if (_multiAttackGhostDatas[i] != null)
                {
                    for (int j = 0; j < _multiAttackGhostDatas[i].Length; j++)
                    {
                        if (_multiAttackGhostDatas[i][j] != null && _multiAttackGhostDatas[i][j].Uid == uid)
                        {
                            return _multiAttackGhostDatas[i][j];
                        }
                    }
                }
            }
            for (int i = 0; i < _multiDefenseGhostDatas.Count; i++)
            {
                if (_multiDefenseGhostDatas[i] != null)
                {
                    for (int j = 0; j < _multiDefenseGhostDatas[i].Length; j++)
                    {
                        if (_multiDefenseGhostDatas[i][j] != null && _multiDefenseGhostDatas[i][j].Uid == uid)
                        {
                            return _multiDefenseGhostDatas[i][j];
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Points the base fields at this client's team and the boss before the indexed version
        /// reads them.
        /// </summary>
        protected override void AddAutoGhostSkill()
        {
            _attackers = _multiAttackers[_mineIndex];
            _defensers = _multiDefenses[_bossIndex];
            _attackGhostDatas = _multiAttackGhostDatas[_mineIndex];
            _defenseGhostDatas = _multiDefenseGhostDatas[_bossIndex];
            AddAutoGhostSkill(_mineIndex);
        }

        /// <summary>
        /// Acts only when the team has no ghost skill playing. The side that moved first is tried
        /// first, then the other side. For each side, the first ghost that passes
        /// CheckGhostBattleSkill is used if any role on that side has AutoSkill set, and at most
        /// one ghost is queued per call.
        /// </summary>
        protected void AddAutoGhostSkill(int index)
        {
            if (_currentGhostDatas[index] == null)
            {
                BattleRole[] roles = _attackers;
                BattleRole[] otherRoles = _defensers;
                GhostData[] datas = _attackGhostDatas;
                GhostData[] otherDatas = _defenseGhostDatas;
                BattleDef.ECampType campType = BattleDef.ECampType.eCampType_Attack;
                if (!_isAttackerFirst)
                {
                    roles = _defensers;
                    otherRoles = _attackers;
                    datas = _defenseGhostDatas;
                    otherDatas = _attackGhostDatas;
                    campType = BattleDef.ECampType.eCampType_Defense;
                }
                if (datas != null)
                {
                    for (int i = 0; i < datas.Length; i++)
                    {
                        if (datas[i] != null && CheckGhostBattleSkill(campType, datas[i].Uid))
                        {
                            for (int j = 0; j < roles.Length; j++)
                            {
                                if (roles[j] != null && roles[j].AutoSkill)
                                {
                                    if (datas[i].Skill != null)
                                    {
                                        // The first side's skill is tagged and only sent as a sync
                                        // request, so it plays once Synchro delivers it back.
                                        datas[i].Skill.IsMultiTagSkill = true;
                                    }
                                    AddGhostBattleSkillByMine(campType, datas[i].Uid, true);
                                    return;
                                }
                            }
                        }
                    }
                }
                // Flips the camp for the second side, because CheckGhostBattleSkill and the queue
                // need the camp of the ghost being checked.
                if (campType == BattleDef.ECampType.eCampType_Attack)
                {
                    campType = BattleDef.ECampType.eCampType_Defense;
                }
                else if (campType == BattleDef.ECampType.eCampType_Defense)
                {
                    campType = BattleDef.ECampType.eCampType_Attack;
                }
                if (otherDatas != null)
                {
                    for (int i = 0; i < otherDatas.Length; i++)
                    {
                        if (otherDatas[i] != null && CheckGhostBattleSkill(campType, otherDatas[i].Uid))
                        {
                            for (int j = 0; j < otherRoles.Length; j++)
                            {
                                if (otherRoles[j] != null && otherRoles[j].AutoSkill)
                                {
                                    // The second side's ghost is queued locally at once, with auto
                                    // set so it is not added to _allGhostBattleSkillList.
                                    AddGhostBattleSkill(campType, otherDatas[i].Uid, true);
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Never queues the skill locally and always returns false; it only sends a sync request
        /// when the tag is set, or while the spirit has not fired and so has no skill to hold the
        /// tag, then clears the tag so it is not sent twice.
        /// </summary>
        public bool AddGhostBattleSkillByMine(BattleDef.ECampType campType, string uid, bool auto)
        {
            bool check = CheckGhostBattleSkill(campType, uid);
            GhostData data = GetGhostData(uid);
            if (check)
            {
                if (data.Skill == null || data.Skill.IsMultiTagSkill)
                {
                    if (data.Skill != null)
                    {
                        data.Skill.IsMultiTagSkill = false;
                    }
                    SynchroToServer(uid, null, SynchroRoleData.eSkillType.AngerSkill);
                }
            }
            return false;
        }

        /// <summary>
        /// Queues a ghost skill locally. This is the path used by the Synchro ghost callback and by
        /// AddAutoGhostSkill for the second side. The team's round is stored right away, so a
        /// second request in the same round fails CheckGhostBattleSkill.
        /// </summary>
        public override bool AddGhostBattleSkill(BattleDef.ECampType campType, string uid, bool auto)
        {
            bool check = CheckGhostBattleSkill(campType, uid);
            if (check)
            {
                int index = GetGhostDataIndex(uid);
                if (campType == BattleDef.ECampType.eCampType_Attack)
                {
                    _lastAttackGhostRounds[index] = _currentRound;
                    if (index == _mineIndex)
                    {
                        _lastAttackGhostRound = _currentRound;
                    }
                }
                else
                {
                    _lastDefenseGhostRounds[index] = _currentRound;
                }
                // The command starts due at the current frame; inserting at the front and then
                // sorting with CompareCmd fixes the order in which UpdateGhostBattleSkill finds
                // it.
                GhostBattleSkillCmd cmd = new GhostBattleSkillCmd(uid, campType, false, _frame, _currentRound);
                _tempGhostBattleSkillList.Insert(0, cmd);
                // Only non-auto requests, which here are the received ones, are recorded in
                // _allGhostBattleSkillList.
                if (!auto)
                {
                    _allGhostBattleSkillList.Insert(0, cmd);
                }
                _tempGhostBattleSkillList.Sort(CompareCmd);
                DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateActionIndex, this);
                return true;
            }
            return false;
        }
        #endregion 

        #region 觉醒技能处理
        /// <summary>
        /// Like the ghost path, it first moves at most one due command from the temp list to the
        /// active list, unless a story or a substitution is holding play. It then plays every
        /// active entry whose frame has come.
        /// </summary>
        protected override bool UpdateShapeChangeSkill()
        {
            bool isPlaySkill = false;
            if (!_isWaitForStory && !IsSubstitution())
            {
                if (_tempShapeChangeSkillList.Count > 0)
                {
                    BattleRole role = null;
                    for (int i = _tempShapeChangeSkillList.Count - 1; i >= 0; i--)
                    {
                        if (_frame >= _tempShapeChangeSkillList[i].Frame)
                        {
                            role = GetBattleRole(_tempShapeChangeSkillList[i].Uid);
                            if (role != null)
                            {
                                // For a command flagged to spend power, the role must still be
                                // able to use the skill. It is then tagged and its team's power is
                                // zeroed; if not, the request is dropped and the role's anger flag
                                // is cleared.
                                if (_tempShapeChangeSkillList[i].IsDecrAnger)
                                {
                                    if (CanUseShapeChangeSkill(role))
                                    {
                                        role.AwakeSkill.IsMultiTagSkill = true;
                                        ReducePowerPoint(role, role.CampType);
                                    }
                                    else
                                    {
                                        role.IsUseAngerSkill = false;
                                        _tempShapeChangeSkillList.RemoveAt(i);
                                        break;
                                    }
                                }
                                // SkillIdle marks the role so the second phase starts the skill
                                // exactly once.
                                role.RoundState = BattleDef.ERoleRoundState.eRound_SkillIdle;
                                _tempShapeChangeSkillList[i].Frame = _frame;
                                _shapeChangeSkillList.Insert(0, _tempShapeChangeSkillList[i]);
                                _tempShapeChangeSkillList.RemoveAt(i);
                                break;
                            }
                        }
                    }
                }
            }
            if (_shapeChangeSkillList.Count > 0)
            {
                for (int i = _shapeChangeSkillList.Count - 1; i >= 0; i--)
                {
                    if (_frame >= _shapeChangeSkillList[i].Frame)
                    {
                        BattleRole role = GetBattleRole(_shapeChangeSkillList[i].Uid);
                        // A living role that has not reached its attack state plays the skill. On
                        // the first due frame it leaves SkillIdle, uses the skill and resets the
                        // skill's round counter, and every frame after that it is updated.
                        // Otherwise the role is reset and its entry is dropped.
                        if (role != null && !role.IsDead() && role.RoundState < BattleDef.ERoleRoundState.eRound_Attack)
                        {
                            if (role.RoundState == BattleDef.ERoleRoundState.eRound_SkillIdle)
                            {
                                role.RoundState = BattleDef.ERoleRoundState.eRound_Idle;
                                role.UseSkill(BattleDef.ESkillType.eShapeChange, 0, _shapeChangeSkillList[i].Auto);
                                role.ShapeChangeSkill.CurrentRound = role.ShapeChangeSkill.Round;
                            }
                            role.Update(this);
                        }
                        else if (role != null)
                        {
                            role.RoundState = BattleDef.ERoleRoundState.eRound_Idle;
                            role.IsUseAngerSkill = false;
                            _currentActionlist.Remove(role);
                            _shapeChangeSkillList.RemoveAt(i);
                        }
                    }
                }
                // Reports that a skill is playing whenever any entry is active. Auto shape change
                // is tried only when the active list is empty.
                isPlaySkill = true;
            }
            else
            {
                AddAutoShapeChangeSkill();
            }
            return isPlaySkill;
        }

        /// <summary>
        /// Only sends a sync request, and only when the role is in the scene, can use the skill and
        /// carries the tag. The tag is then cleared so the request is not sent twice. The skill is
        /// queued later by AddShapeChangeSkillSynchro.
        /// </summary>
        public override bool AddShapeChangeSkill(BattleRole battleRole, bool auto)
        {
            if (HasBattleRole(battleRole) && CanUseShapeChangeSkill(battleRole) && battleRole.AwakeSkill.IsMultiTagSkill)
            {
                SynchroToServer("", battleRole, SynchroRoleData.eSkillType.ChangeShapeSkill);
                battleRole.AwakeSkill.IsMultiTagSkill = false;
            }
            return false;
        }

        /// <summary>
        /// The skill needs the role's own readiness and a full power bar for its team. Because
        /// AddPowerPoint caps the value with Math.Min, a full bar equals Max_POWER_POINT exactly.
        /// </summary>
        protected override bool CanUseShapeChangeSkill(BattleRole battleRole)
        {
            return battleRole.CanUseShapeChangeSkill() && GetPowerPoint(battleRole, battleRole.CampType) == Max_POWER_POINT;
        }

        /// <summary>
        /// Returns the team's points for the camp, or 0 when the role is not found in any team of
        /// that camp.
        /// </summary>
        protected int GetPowerPoint(BattleRole role, BattleDef.ECampType campType)
        {
            int index = GetBattleRoleTeamIndex(role, campType);
            if (index > -1)
            {
                if (campType == BattleDef.ECampType.eCampType_Attack)
                {
                    return _attackerPowerPoints[index];
                }
                return _defenserPowerPoints[index];
            }
            return 0;
        }

        /// <summary>
        /// Power goes to the opposite side. An attack role adds to the boss team's defense points,
        /// while for a defense role the index found for it among the defense teams selects which
        /// attack entry grows. Each gain is capped at Max_POWER_POINT, and this client's value is
        /// mirrored into the base field.
        /// </summary>
        protected override void AddPowerPoint(BattleRole role)
        {
            int index = GetBattleRoleTeamIndex(role, role.CampType);
            if (role.CampType == BattleDef.ECampType.eCampType_Attack)
            {
                _defenserPowerPoints[_bossIndex] += PER_POWER_POINT;
                _defenserPowerPoints[_bossIndex] = Math.Min(Max_POWER_POINT, _defenserPowerPoints[_bossIndex]);
            }
            else
            {
                _attackerPowerPoints[index] += PER_POWER_POINT;
                _attackerPowerPoints[index] = Math.Min(Max_POWER_POINT, _attackerPowerPoints[index]);
                if (index == _mineIndex)
                {
                    _attackerPowerPoint = _attackerPowerPoints[index];
                }
            }
            DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateChangePower, this, role.CampType);
        }

        /// <summary>
        /// Using the skill empties the team's whole bar instead of taking off a fixed cost. Nothing
        /// happens if the role is not found in any team.
        /// </summary>
        protected void ReducePowerPoint(BattleRole role, BattleDef.ECampType campType)
        {
            int index = GetBattleRoleTeamIndex(role, campType);
            if (index > -1)
            {
                if (campType == BattleDef.ECampType.eCampType_Attack)
                {
                    _attackerPowerPoints[index] = 0;
                }
                else
                {
                    _defenserPowerPoints[index] = 0;
                }
                DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateChangePower, this, campType);
            } 
        }
        #endregion 

        #region 替补
        /// <summary>
        /// Each attack team is handled in turn against the boss team. At most one fallen role per
        /// side per team is replaced on each call. The defense side uses _defenseRoleDatas, which
        /// is the boss data. _attackers is left on this client's team, and _defensers on the boss.
        /// </summary>
        protected override void UpdateSubsitution()
        {
            for (int team = 0; team < _multiAttackers.Count; team++)
            {
                _attackers = _multiAttackers[team];
                _defensers = _multiDefenses[_bossIndex];
                _attackRoleDatas = _multiAttackRoleDatas[team];
                BattleRoleData data = null;
                Substitution substitution = null;
                BattleRole role = null;
                for (int i = 0; i < _attackers.Length; i++)
                {
                    // The PostionIndex check skips a dead role that was already replaced, because
                    // the swap below gives it the substitute's old bench index, so it no longer
                    // matches its slot.
                    if (_attackers[i] != null && _attackers[i].IsDead() && _attackers[i].PostionIndex == i)
                    {
                        data = GetSubsitution(_attackRoleDatas);
                        if (data != null)
                        {
                            // Swaps positions: the substitute takes the fallen slot, and the
                            // fallen role takes the substitute's old index.
                            int index = data.PostionIndex;
                            data.PostionIndex = _attackers[i].PostionIndex;
                            _attackers[i].UpdateRoleData();
                            _attackers[i].PostionIndex = index;
                            role = AddAttacker(data, false);
                            // A substitute on the attack side follows the player's auto choice.
                            role.AutoSkill = _isPlayerSelectAuto;
                            substitution = new Substitution(role, _attackers[i].Uid);
                            // MultiIndex records the team, so the finished substitute is written
                            // into the right team's array even after _attackers has moved on.
                            substitution.MultiIndex = team;
                            _substitutionList.Add(substitution);
                            DispatchEvent(BattleEventDef.ESceneEvent.eScene_AddSubstitution, substitution);
                            break;
                        }
                    }
                }
                for (int i = 0; i < _defensers.Length; i++)
                {
                    if (_defensers[i] != null && _defensers[i].IsDead() && _defensers[i].PostionIndex == i)
                    {
                        data = GetSubsitution(_defenseRoleDatas);
                        if (data != null)
                        {
                            int index = data.PostionIndex;
                            data.PostionIndex = _defensers[i].PostionIndex;
                            _defensers[i].UpdateRoleData();
                            _defensers[i].PostionIndex = index;
                            role = AddDefenser(data, false);
                            substitution = new Substitution(role, _defensers[i].Uid);
                            _substitutionList.Add(substitution);
                            DispatchEvent(BattleEventDef.ESceneEvent.eScene_AddSubstitution, substitution);
                            break;
                        }
                    }
                }
                if (IsSubstitution())
                {
                    // Each pending substitution is advanced. Once CheckRemove is true, the role
                    // goes into the flat list and its slot, and from then on HasBattleRole and
                    // GetBattleRole can find it.
                    for (int i = _substitutionList.Count - 1; i >= 0; i--)
                    {
                        substitution = _substitutionList[i];
                        substitution.Update();
                        if (substitution.CheckRemove())
                        {
                            role = substitution.Role;
                            _substitutionList.Remove(substitution);
                            int index = role.PostionIndex;
                            if (role.CampType == BattleDef.ECampType.eCampType_Attack)
                            {
                                _allAttacker.Add(role);
                                _multiAttackers[substitution.MultiIndex][index] = role;
                            }
                            else
                            {
                                _allDefenser.Add(role);
                                _defensers[index] = role;
                            }
                            DispatchEvent(BattleEventDef.ESceneEvent.eScene_AddedSubstitution, substitution);
                            // When the substitution names the replaced role, the substitute takes
                            // its place in the action list and keeps its turn order.
                            if (!string.IsNullOrEmpty(substitution.SubedUid))
                            {
                                for (int j = 0; j < _actionList.Count; j++)
                                {
                                    if (_actionList[j] != null && _actionList[j].Uid == substitution.SubedUid)
                                    {
                                        _actionList[j] = role;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Without a replaced uid, the role is placed after the first role
                                // of the other camp that follows its own camp's first entry. For
                                // example, an attacker joining [A1, A2, D1, D2] finds D1 at index
                                // 2 and is inserted at 3, giving [A1, A2, D1, new, D2]. If no such
                                // spot exists, it is appended.
                                BattleRole firstOfCamp = _actionList.Find((a) => { return a != null && a.CampType == role.CampType; });
                                if (firstOfCamp != null)
                                {
                                    int indexInAction = _actionList.IndexOf(firstOfCamp);
                                    int insertIndex = -1;
                                    for (; indexInAction < _actionList.Count; indexInAction++)
                                    {
                                        if (_actionList[indexInAction] != null && _actionList[indexInAction].CampType != role.CampType)
                                        {
                                            insertIndex = indexInAction;
                                            break;
                                        }
                                    }
                                    if (insertIndex > -1 && insertIndex + 1 < _actionList.Count)
                                    {
                                        _actionList.Insert(insertIndex + 1, role);
                                    }
                                    else
                                    {
                                        _actionList.Add(role);
                                    }
                                }
                                else
                                {
                                    _actionList.Add(role);
                                }
                            }
                        }
                    }
                }
            }
            _attackers = _multiAttackers[_mineIndex];
        }
        #endregion 

        /// <summary>
        /// The side that moved first is checked first. A side is over when no team has a living
        /// role, and null arrays and empty slots are ignored. If both sides are wiped together, the
        /// side checked first loses. The result is none while both sides have a living role.
        /// </summary>
        protected override BattleDef.ECampType GetResult()
        {
            List<BattleRole[]> attackRoles = null;
            List<BattleRole[]> defenseRoles = null;
            if (_isAttackerFirst)
            {
                attackRoles = _multiAttackers;
                defenseRoles = _multiDefenses;
            }
            else
            {
                attackRoles = _multiDefenses;
                defenseRoles = _multiAttackers;
            }
            bool attackOver = true;
            for (int i = 0; i < attackRoles.Count; i++)
            {
                if (attackRoles[i] != null)
                {
                    for (int j = 0; j < attackRoles[i].Length; j++)
                    {
                        if (attackRoles[i][j] != null && !attackRoles[i][j].IsDead())
                        {
                            attackOver = false;
                            break;
                        }
                    }
                }
            }
            bool defenseOver = true;
            for (int i = 0; i < defenseRoles.Count; i++)
            {
                if (defenseRoles[i] != null)
                {
                    for (int j = 0; j < defenseRoles[i].Length; j++)
                    {
                        if (defenseRoles[i][j] != null && !defenseRoles[i][j].IsDead())
                        {
                            defenseOver = false;
                            break;
                        }
                    }
                }
            }
            BattleDef.ECampType result = BattleDef.ECampType.none;
            if (attackOver)
            {
                if (_isAttackerFirst)
                {
                    result = BattleDef.ECampType.eCampType_Defense;
                }
                else
                {
                    result = BattleDef.ECampType.eCampType_Attack;
                }
            }
            else if (defenseOver)
            {
                if (_isAttackerFirst)
                {
                    result = BattleDef.ECampType.eCampType_Attack;
                }
                else
                {
                    result = BattleDef.ECampType.eCampType_Defense;
                }
            }
            return result;
        }

        /// <summary>
        /// An attack role gets its own team. A defense role found in any defense team gets the boss
        /// team. The result is null if the role is in no team.
        /// </summary>
        public override BattleRole[] GetSelfRoleDatas(BattleRole self)
        {
            int index = GetBattleRoleTeamIndex(self, self.CampType);
            if (index > -1)
            {
                if (self.CampType == BattleDef.ECampType.eCampType_Attack)
                {
                    return _multiAttackers[index];
                }
                return _multiDefenses[_bossIndex];
            }
            return null;
        }

        /// <summary>
        /// Returns whatever the base fields point at right now, so the result depends on which team
        /// was last selected.
        /// </summary>
        public override BattleRole[] GetSelfRoleDatas(BattleDef.ECampType campType)
        {
            if (campType == BattleDef.ECampType.eCampType_Attack)
            {
                return _attackers;
            }
            return _defensers;
        }

        public override BattleRole[] GetEnemyRoleDatas(BattleRole self)
        {
            int index = GetBattleRoleTeamIndex(self, self.CampType);
            if (index > -1)
            {
                if (self.CampType == BattleDef.ECampType.eCampType_Attack)
                {
                    return _multiDefenses[_bossIndex];
                }
                // A defense role targets an attack team chosen with the seeded generator, so the
                // choice repeats for the same seed and order of calls.
                int teamIndex = Random.randomValue(0, _multiAttackers.Count);
                return _multiAttackers[teamIndex];
            }
            return null;
        }

        public override BattleRole[] GetEnemyRoleDatas(BattleDef.ECampType campType)
        {
            if (campType == BattleDef.ECampType.eCampType_Attack)
            {
                return _defensers;
            }
            return _attackers;
        }

        /// <summary>
        /// The win check runs on every call. A round ends only when no role is acting and the
        /// action list has been read to its end; then both read indices go back to 0.
        /// </summary>
        protected override void CountRound()
        {
            _result = GetResult();
            if (_result != BattleDef.ECampType.none)
            {
                _isOver = true;
            }
            if (!_isOver && _currentActionlist.Count == 0 && _actionIndex >= _actionList.Count)
            {
                _actionIndex = 0;
                _mineActionIndex = 0;
                if (_currentRound > _maxRound)
                {
                    _isOver = true;
                    return;
                }
                // On reaching maxRound, the round number still rises, without an auto ghost skill
                // or the round event, so the list is played once more as round maxRound + 1. The
                // next round end then finds _currentRound above _maxRound and ends the battle. For
                // example, with maxRound 15, round 16 is played and then the battle ends.
                if (_currentRound == _maxRound)
                {
                    _currentRound += 1;
                    return;
                }
                _currentRound += 1;
                AddAutoGhostSkill();
                DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateRoundNum, this);
            }
        }

        /// <summary>
        /// Does nothing during an anger skill. _attackCountFrame counts frames since the last role
        /// started acting, and it is frozen while a story or a substitution holds play.
        /// </summary>
        protected override void UpdateActionList(bool isAngerSkill)
        {
            if (!isAngerSkill)
            {
                if (!_isWaitForStory && !IsSubstitution())
                {
                    _attackCountFrame += 1;
                }
                BattleRole role = null;
                if (_currentActionlist.Count == 0)
                {
                    // With no role acting, it reads forward to the next living idle role and
                    // starts it, counting the turn for this client by the same rule as
                    // AddActionList. CountRound then runs on every such call, which is also where
                    // the round ends.
                    if (!_isWaitForStory && !IsSubstitution())
                    {
                        while (_actionIndex < _actionList.Count)
                        {
                            role = _actionList[_actionIndex];
                            _actionIndex += 1;
                            if (role != null && !role.IsDead() && role.RoundState == BattleDef.ERoleRoundState.eRound_Idle)
                            {
                                if (role.CampType == BattleDef.ECampType.eCampType_Attack && GetBattleRoleTeamIndex(role, role.CampType) == _mineIndex)
                                {
                                    _mineActionIndex += 1;
                                }
                                else if (role.CampType == BattleDef.ECampType.eCampType_Defense)
                                {
                                    _mineActionIndex += 1;
                                }
                                _attackCountFrame = 0;
                                _currentActionlist.Insert(0, role);
                                break;
                            }
                        }
                    }
                    CountRound();
                }
                else
                {
                    // While roles are acting, once 20 frames have passed another idle role may
                    // join if it belongs to the camp of the most recently started role. A role of
                    // the other camp stops the scan and waits until the current list empties. For
                    // example, with [A0, A1, D0], A1 joins 20 frames after A0 and D0 waits.
                    if (!_isWaitForStory && !IsSubstitution() && _attackCountFrame >= 20)
                    {
                        for (int i = _actionIndex; i < _actionList.Count; i++)
                        {
                            role = _actionList[i];
                            BattleDef.ECampType currentCampType = _currentActionlist[0].CampType;
                            if (role != null && !role.IsDead() && role.RoundState == BattleDef.ERoleRoundState.eRound_Idle)
                            {
                                if (role.CampType == currentCampType)
                                {
                                    _attackCountFrame = 0;
                                    _currentActionlist.Insert(0, role);
                                    _actionIndex = i + 1;
                                    if (role.CampType == BattleDef.ECampType.eCampType_Attack &&
                                        GetBattleRoleTeamIndex(role, role.CampType) == _mineIndex)
                                    {
                                        _mineActionIndex++;
                                    }
                                    else if (role.CampType == BattleDef.ECampType.eCampType_Defense)
                                    {
                                        _mineActionIndex++;
                                    }
                                    break;
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #region 同步数据
        /// <summary>
        /// Holds the most recent request built by SynchroToServer.
        /// </summary>
        private SynchroPlayerData _synchroPlayerData;
        /// <summary>
        /// Builds a request carrying the ghost uid, which is empty for role skills, and, when a
        /// role is given, one entry with its uid and skill type. The request is then dispatched as
        /// a scene event for the network layer.
        /// </summary>
        private void SynchroToServer(string ghostUid, BattleRole battleRole, SynchroRoleData.eSkillType type = SynchroRoleData.eSkillType.AngerSkill)
        {
            _synchroPlayerData = new SynchroPlayerData();
            _synchroPlayerData.UseGhostUid = ghostUid;
            if (battleRole != null)
            {
                _synchroPlayerData.RoleDatas = new List<SynchroRoleData>();
                SynchroRoleData data = new SynchroRoleData();
                data.Uid = battleRole.Uid;
                data.SkillType = type;
                _synchroPlayerData.RoleDatas.Add(data);
            }

            ByteBuffer buffer = new ByteBuffer();
            _synchroPlayerData.BytesWrite(buffer);
            DispatchEvent(BattleEventDef.ESceneEvent.eScene_SynchroClientToServer, _synchroPlayerData);
        }

        #region 仙灵同步

        /// <summary>
        /// Synchro callback for a received ghost action. The camp comes from which list holds the
        /// uid, and the skill is queued locally with auto off so it is also recorded in
        /// _allGhostBattleSkillList.
        /// </summary>
        private void AddGhostBattleSkillSynchro(string uid)
        {
            BattleDef.ECampType campType = GetGhostDataCampType(uid);
            GhostData data = GetGhostData(uid);
            if (data.Skill != null)
            {
                data.Skill.IsMultiTagSkill = true;
            }
            AddGhostBattleSkill(campType, uid, false);
        }
        #endregion 
        #region 怒气同步
        /// <summary>
        /// Synchro callback for a received anger action. Calling base.AddAngerSkill goes around
        /// this class's override, which only sends requests, so the skill is actually queued.
        /// AddAutoAngerSkill also uses this path for defense roles.
        /// </summary>
        private void AddAngerSkillSynchro(string playerUid)
        {
            BattleRole role = GetBattleRole(playerUid);
            role.AngerSkill.IsMultiTagSkill = true;
            base.AddAngerSkill(role, false);
        }

        /// <summary>
        /// Only sends a sync request, and only when the role is in the scene, can use its anger
        /// skill and carries the tag. The tag is cleared first so it is not sent twice. It always
        /// returns false because queueing waits for the callback.
        /// </summary>
        public override bool AddAngerSkill(BattleRole battleRole, bool auto)
        {
            if (HasBattleRole(battleRole) && battleRole.CanUseAngerSkill() && battleRole.AngerSkill.IsMultiTagSkill)
            {
                battleRole.AngerSkill.IsMultiTagSkill = false;
                SynchroToServer("", battleRole, SynchroRoleData.eSkillType.AngerSkill);
            }
            return false;
        }

        #endregion 

        #region 觉醒同步
        /// <summary>
        /// Synchro callback for a received shape change. Power must still be full when it arrives.
        /// The team's bar is then emptied, and the command is put at the front of the temp and full
        /// lists and sorted, so UpdateShapeChangeSkill picks it up once its frame is due.
        /// </summary>
        private void AddShapeChangeSkillSynchro(string playerUid)
        {
            BattleRole role = GetBattleRole(playerUid);
            if (HasBattleRole(role) && CanUseShapeChangeSkill(role))
            {
                role.IsUseAngerSkill = true;
                ReducePowerPoint(role, role.CampType);
                BattleSkillCmd cmd = new BattleSkillCmd(role.Uid, _frame, _currentRound, 0, false, false);
                _tempShapeChangeSkillList.Insert(0, cmd);
                _allShapeChangeSkillList.Insert(0, cmd);
                _tempShapeChangeSkillList.Sort(CompareCmd);
                role.AwakeSkill.IsMultiTagSkill = false;
            }
        }

        #endregion 

        #endregion 
    }
}
