/*
 * Runs a two-camp, turn-based battle one frame at a time through Update, after Start has been
 * called. The constructor seeds the random source, places each living role in a fixed slot array
 * at its formation position, and builds an action list that alternates the two camps slot by slot.
 * Each frame, roles first finish moving back. UpdateAction then handles substitutions, pending
 * auto-toggle commands, ghost skills, shape-change skills, anger skills and finally normal
 * actions, and a running ghost or shape-change skill holds back everything after it. Skill
 * commands wait in a sorted temp list until their frame comes, then move to an active list until
 * they finish, while player-issued ones are also kept in the "all" lists. The static members fill
 * and drop the config cache that the constructor reads FormationConfig from.
 */
using System;
using System.Collections.Generic;
using FFramework;

namespace BattleSystem
{
	public class BattleScene:GameEvent
	{

	    /// <summary>
	    /// Cap on each camp's power point. A shape-change skill needs the camp's power to equal
	    /// this exactly.
	    /// </summary>
	    public const int Max_POWER_POINT = 100;
	    /// <summary>
	    /// Added to the opposing camp each time a role starts a normal action. From 0 it takes
	    /// seven actions to reach the cap: 6×15 is 90, and the seventh gives 105, which is clamped
	    /// to 100.
	    /// </summary>
	    public const int PER_POWER_POINT = 15;
		/// <summary>
		/// Set by InitSystem or InitSystemWeb and never cleared in this class, RemoveConfig
		/// included.
		/// </summary>
		public static bool IS_INIT;
	    public Random1Util Random;
	    protected bool _isStart = false;
		protected bool _isOver = false;
		/// <summary>
		/// Rounds count from 1, and CountRound stops the battle once this reaches _maxRound.
		/// </summary>
		protected int _currentRound = 1;
	    /// <summary>
	    /// Next position in _actionList to scan for an actor. CountRound resets it to 0 when a
	    /// round ends.
	    /// </summary>
	    protected int _actionIndex = 0;
		protected int _maxRound;
		protected int _frame=0;
		/// <summary>
		/// Turn order. Entries come in pairs, a slot of the first-acting camp and then the same
		/// slot of the other camp, and empty slots are kept as null so that the positions stay
		/// aligned. Substitutes overwrite or are inserted into this list.
		/// </summary>
		protected List<BattleRole> _actionList=new List<BattleRole>(14);
		/// <summary>
		/// Each skill kind uses three lists: a temp list of queued commands waiting for their
		/// frame, an active list of commands being carried out, and an "all" list that records only
		/// player-issued commands, newest first.
		/// </summary>
		protected List<BattleSkillCmd> _angerSkillList=new List<BattleSkillCmd>();
		protected List<BattleAutoCmd> _autoList=new List<BattleAutoCmd>();
		protected List<BattleSkillCmd> _allAngerSkillList=new List<BattleSkillCmd>();
		protected List<BattleAutoCmd> _allAutoList=new List<BattleAutoCmd>();
		protected List<BattleSkillCmd> _tempAngerSkillList=new List<BattleSkillCmd>();
		protected List<BattleAutoCmd> _tempAutoList=new List<BattleAutoCmd>();
		protected List<GhostBattleSkillCmd> _allGhostBattleSkillList=new List<GhostBattleSkillCmd>();
		protected List<GhostBattleSkillCmd> _tempGhostBattleSkillList=new List<GhostBattleSkillCmd>();
		protected List<BattleSkillCmd> _shapeChangeSkillList=new List<BattleSkillCmd>();
		protected List<BattleSkillCmd> _allShapeChangeSkillList=new List<BattleSkillCmd>();
		protected List<BattleSkillCmd> _tempShapeChangeSkillList=new List<BattleSkillCmd>();
		/// <summary>
		/// Roles acting right now. New actors are inserted at index 0, and the list is walked from
		/// the end so that removals during the walk are safe.
		/// </summary>
		protected List<BattleRole> _currentActionlist=new List<BattleRole>();
		/// <summary>
		/// Indexed by slot (PostionIndex) with length FIGHT_LENGTH. A slot holds null when empty or
		/// until a substitute finishes entering.
		/// </summary>
		protected BattleRole[] _attackers;
		protected BattleRole[] _defensers;
		/// <summary>
		/// Every role that has taken a slot in this camp, dead ones and substitutes included. Roles
		/// are never removed from it.
		/// </summary>
		protected List<BattleRole> _allAttacker=new List<BattleRole>();
		protected List<BattleRole> _allDefenser=new List<BattleRole>();

		/// <summary>
		/// Per-slot coordinates from FormationConfig, swapped between the camps when the formation
		/// direction is right.
		/// </summary>
		protected float[][] _attackerPostions;
		protected float[][] _defensePostions;
		
		
		
		
	    /// <summary>
	    /// True when the attacker camp holds the first entry of each pair in _actionList. GetResult
	    /// and AddAutoGhostSkill depend on it.
	    /// </summary>
	    protected bool _isAttackerFirst;
		protected BattleDef.ECampType _result = BattleDef.ECampType.none;
		/// <summary>
		/// While this list is non-empty, new actors, anger skills, shape-change skills and ghost
		/// skills are not started.
		/// </summary>
		protected List<Substitution> _substitutionList=new List<Substitution>();
		protected BattleDef.EBattleSceneType _type;
		protected BattleDef.EBattleDataType _battleDataType;
		protected GhostData[] _attackGhostDatas;
		protected GhostData[] _defenseGhostDatas;
		
		/// <summary>
		/// A camp may start a ghost skill only while its last ghost round is below the current
		/// round. Both are set to round 1 in the constructor, so no ghost skill can start in round
		/// 1.
		/// </summary>
		protected int _lastAttackGhostRound = 0;
		protected int _lastDefenseGhostRound = 0;
		/// <summary>
		/// Ghost whose skill is running. While it is set, UpdateAction runs nothing after the ghost
		/// step.
		/// </summary>
		protected GhostData _currentGhostData;
		protected int _attackerPowerPoint = 0;
		protected int _defenserPowerPoint = 0;
		protected BattleDef.EFormationType _formationType;
	    /// <summary>
	    /// Frames since a role was last picked to act. At 20, a following role of the same camp may
	    /// join the current actor.
	    /// </summary>
	    protected int _attackCountFrame;
		protected BattleDef.EFormationDirection _formationDirection;
		protected bool _isWaitForStory;
		protected bool _isAuto;
		/// <summary>
		/// Last auto flag applied to an attacker-camp role by UpdateAutoCmd. Attacker substitutes
		/// start with it.
		/// </summary>
		protected bool _isPlayerSelectAuto;
		/// <summary>
		/// Full role-data arrays kept so that GetSubsitution can pick benched substitutes from
		/// them.
		/// </summary>
		protected BattleRoleData[] _attackRoleDatas;
		protected BattleRoleData[] _defenseRoleDatas;
		
		
		/// <summary>
		/// Builds an assembly-qualified type name in which the assembly name equals the namespace.
		/// For example, "FormationConfig" becomes "BattleSystem.FormationConfig,BattleSystem".
		/// </summary>
		public static string GetConfigFullName(string _name)
		{
			return typeof (BattleScene).Namespace + "." + _name + "," + typeof (BattleScene).Namespace;
		}
		
		/// <summary>
		/// Each entry is a pair of config type name and raw table content. Type.GetType returns
		/// null when the name does not resolve to a type, and that null is passed to Config as it
		/// is.
		/// </summary>
		protected static void SaveConfig(string[] _data)
		{
			System.Type cfgType = System.Type.GetType(GetConfigFullName (_data [0]));
			Config.parseExcelAndCache(_data[0], _data[1], cfgType);
		}
		
	    /// <summary>
	    /// Finds the enum member whose integer value equals value by scanning all members. A value
	    /// with no member gives index -1, and GetValue(-1) then throws IndexOutOfRangeException. An
	    /// enum whose underlying type is not int fails the (int) cast.
	    /// </summary>
	    protected static T GetEnum<T>(int value)
		{
			Array values = Enum.GetValues(typeof(T));
			int[] intValues=new int[values.Length];
			for (int i=0; i<intValues.Length; i++)
			{
				intValues[i]=(int)values.GetValue(i);
			}
			int index=Array.IndexOf(intValues, value);
			return (T)values.GetValue(index);
		}
		
		/// <summary>
		/// Loads every config table into the Config cache and marks the system ready. The
		/// constructor needs FormationConfig from this cache.
		/// </summary>
		public static void InitSystem(string[][] _data)
		{
			for (int i=0; i<_data.Length; i++)
			{
				SaveConfig(_data[i]);
			}
			IS_INIT=true;
		}
		
		/// <summary>
		/// Same as InitSystem, but each table goes through Config.parseExcelAndAddCache.
		/// </summary>
		public static void InitSystemWeb(string[][] _data)
		{
			for (int i=0; i<_data.Length; i++)
			{
				SaveConfigWeb(_data[i]);
			}
			IS_INIT=true;
		}
		private static void SaveConfigWeb(string[] _data)
		{
			System.Type cfgType = System.Type.GetType(GetConfigFullName (_data [0]));
			Config.parseExcelAndAddCache(_data[0], _data[1], cfgType);
		}
		
		/// <summary>
		/// Drops each config table type listed below from the Config cache. IS_INIT stays set.
		/// </summary>
		public static void RemoveConfig()
		{
			Config.removeExcelCache<FormationConfig>();
			Config.removeExcelCache<BattleSkillConfig>();
			Config.removeExcelCache<ChooseTargetConfig>();
			Config.removeExcelCache<SpreadConfig>();
			Config.removeExcelCache<MoveToTargetConfig>();
			Config.removeExcelCache<BattleRoleConfig>();
			Config.removeExcelCache<MeleeEffectConfig>();
			Config.removeExcelCache<BulletEffectConfig>();
			Config.removeExcelCache<ResultConditionConfig>();
			Config.removeExcelCache<GhostBattleSkillConfig>();
			Config.removeExcelCache<GhostAttackEffectConfig>();
			Config.removeExcelCache<UseBufferEffectConfig>();
			Config.removeExcelCache<AttributeAdditionBufferConfig>();
			Config.removeExcelCache<AttributeChangeBufferConfig>();
			Config.removeExcelCache<ControlConfig>();
			Config.removeExcelCache<RemoveBufferBufferConfig>();
			Config.removeExcelCache<ShieldBufferConfig>();
			Config.removeExcelCache<TurnBladeBufferConfig>();
			Config.removeExcelCache<TurnControlBufferConfig>();
			Config.removeExcelCache<ShapeChangeSkillConfig>();
			Config.removeExcelCache<GhostUseBufferEffectConfig>();
			Config.removeExcelCache<ImmuneBufferConfig>();
			Config.removeExcelCache<ShakeCameraConfig>();
			Config.removeExcelCache<AIActionBattleSkillConfig>();
			Config.removeExcelCache<AIActionSummonConfig>();
			Config.removeExcelCache<BattleRoleAIActionConfig>();
			Config.removeExcelCache<BattleRoleAIConditionConfig>();
			Config.removeExcelCache<BattleRoleChildAIConfig>();
			Config.removeExcelCache<BattleRoleAIConfig>();
		}
		
		public BattleScene()
		{
			
		}
		/// <summary>
		/// The fight sources only decide the order of action, and only for battle data types other
		/// than Mission, Trial and Tower.
		/// </summary>
		public BattleScene(BattleRoleData[] attackRoles, GhostData[] attackGhostDatas, BattleRoleData[] defenseRoles, GhostData[] defenseGhostDatas, BattleDef.EBattleDataType battleDataType, BattleDef.EBattleSceneType type, int myFightSource, int enemyFightSource, int randomSeed, int maxRound, BattleDef.EFormationType formationType, BattleDef.EFormationDirection formationDirection, bool isAuto=false)
		{
			BattleLog.Debug("randomSeed:"+randomSeed);
			Random=new Random1Util(randomSeed);
			_maxRound=maxRound;
			_type=type;
			_battleDataType=battleDataType;
			_formationType=formationType;
			_formationDirection=formationDirection;
			_isAuto=isAuto;
			_attackRoleDatas=attackRoles;
			_defenseRoleDatas=defenseRoles;
			
			BattleRole[] tempAttackList=null;
			BattleRole[] tempDefenseList=null;
			// The formation row is looked up by the enum's integer value as a string key.
			FormationConfig formationConfig=Config.get<FormationConfig>(((int)formationType).ToString());

			_attackGhostDatas=attackGhostDatas;
			_defenseGhostDatas=defenseGhostDatas;
			_lastAttackGhostRound=_currentRound;
			_lastDefenseGhostRound=_currentRound;
			_attackerPostions=formationConfig.points1;
			_defensePostions=formationConfig.points2;
			// Facing right swaps the position tables, so the attackers take points2 and the
			// defenders take points1.
			if (_formationDirection==BattleDef.EFormationDirection.right)
			{
				_attackerPostions=formationConfig.points2;
				_defensePostions=formationConfig.points1;
			}

			_attackers=new BattleRole[BattleRoleContainerData.FIGHT_LENGTH];
			_defensers=new BattleRole[BattleRoleContainerData.FIGHT_LENGTH];
			// Null or already-dead role data gets no role, so its slot stays null.
			for (int i=0; i<attackRoles.Length; i++)
			{
				if (attackRoles[i]!=null&&!attackRoles[i].IsDead)
				{
					AddAttacker(attackRoles[i]);
				}
			}
			for (int i=0; i<defenseRoles.Length; i++)
			{
				if (defenseRoles[i]!=null&&!defenseRoles[i].IsDead)
				{
					AddDefenser(defenseRoles[i]);
				}
			}
			
			// Mission, Trial and Tower battles always let the attackers act first. Otherwise the
			// attackers go first on a tie or a higher fight source.
			if (battleDataType==BattleDef.EBattleDataType.Mission||
				battleDataType==BattleDef.EBattleDataType.Trial||
				battleDataType==BattleDef.EBattleDataType.Tower)
			{
				_isAttackerFirst=true;
				tempAttackList=_attackers;
				tempDefenseList=_defensers;
			}
			else
			{
				if (myFightSource>=enemyFightSource)
				{
					_isAttackerFirst=true;
				    tempAttackList=_attackers;
				    tempDefenseList=_defensers;
				}
				else
				{
					tempAttackList=_defensers;
					tempDefenseList=_attackers;
				}
			}

			// Interleaves the two slot arrays. With the attackers first, the list becomes A0, D0,
			// A1, D1 and so on, giving 2×FIGHT_LENGTH entries with null for each empty slot.
			for (int i=0; i<tempAttackList.Length; i++)
			{
				if (tempAttackList[i]!=null)
				{
				    _actionList.Add(tempAttackList[i]);
				}
				else
				{
				    _actionList.Add(null);
				}
				if (tempDefenseList[i]!=null)
				{
				    _actionList.Add(tempDefenseList[i]);
				}
				else
				{
				    _actionList.Add(null);
				}
			}
		}
		public void SetWaitForStory(bool _value)
		{
			_isWaitForStory=_value;
		}
		
		/// <summary>
		/// Does nothing until Start sets _isStart, and again after UpdateAction has ended the
		/// battle.
		/// </summary>
		public virtual void Update()
		{
			if (_isStart)
			{
				_frame++;
				// The move-back result gates the end of the battle, but actions still run while
				// roles are moving.
				bool isMoveOver=UpdateMoveBack();
				UpdateAction(isMoveOver);
			}
		}
		protected virtual void UpdateAction(bool isMoveOver)
		{
			// Substitutions advance on every frame, even after the battle is over, so that a
			// pending entry can finish before the end.
			UpdateSubsitution();
			// The end runs once: it needs movement finished, _isOver set and no pending
			// substitution, and it clears _isStart.
			if (isMoveOver&&_isOver&&!IsSubstitution())
			{
				_isStart=false;
				BattleDef.ECampType result=GetResult();
				// A round-cap ending with no winner makes GameOver give the win to the defenders.
				// For example, with maxRound 30 and both camps alive at the end of round 30,
				// result is none, so GameOver(true) sets Defense.
				if (_currentRound>=_maxRound||result==BattleDef.ECampType.none)
				{
					if (result==BattleDef.ECampType.eCampType_Attack)
					{
					    _result=result;
					}
				}
				
				GameOver(_currentRound>=_maxRound&&result==BattleDef.ECampType.none);
			}
			
			if (!_isOver)
			{
				UpdateAutoCmd();
				// Priority chain: a running ghost skill blocks shape-change, anger and normal
				// actions, and a running shape-change skill blocks anger and normal actions.
				bool isghostbattleskilling=UpdateGhostBattleSkill();
				if (!isghostbattleskilling)
				{
					bool isshapechangeskilling=UpdateShapeChangeSkill();
					if (!isshapechangeskilling)
					{
						// An active anger skill does not stop current actors from updating, but it
						// stops UpdateActionList from picking new actors.
						bool isangerskilling=UpdateAngerSkill();
					
						BattleRole role=null;
						for (int i=_currentActionlist.Count-1; i>=0; i--)
						{
							role=_currentActionlist[i];
							
							BattleLog.Debug("_currentActionlist:"+role.ToString()+"     _frame:"+_frame);
							// Before-action buffers run only while the role is still Idle, that
							// is, before it starts its normal skill below.
							if (!role.IsDead()&&role.RoundState==BattleDef.ERoleRoundState.eRound_Idle)
							{
								role.RoundBuffer(BattleDef.EBufferRoundTimeType.ActionBefore);
								role.UseBuffer(this, BattleDef.EBufferUseTimeType.ActionBefore, null, null);
								role.RemoveTimeOutBuffer();
								role.ReduceShapeSkillRound();
							}
							{
								// A role keeps acting while it is alive, neither stunned nor
								// lethargic, and below ActionOver. Otherwise it leaves the current
								// list and, if still alive, gets its after-action buffers.
								if (!role.CheckControl(BattleDef.EControlType.Stun)
										&&!role.CheckControl(BattleDef.EControlType.Lethargy)
										&&!role.IsDead()
										&&role.RoundState<BattleDef.ERoleRoundState.eRound_ActionOver)
								{
									if (role.RoundState==BattleDef.ERoleRoundState.eRound_Idle)
									{
										// Starting a normal action feeds the opposing camp's power
										// point, not the actor's own.
										AddPowerPoint(role);
										DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateActionIndex, this);
										role.UseSkill(BattleDef.ESkillType.eNormal, 0, true);
									}
									role.Update(this);
								}
								else
								{
									
									// Reset to Idle so that the role can be picked again next
									// round. _actionIndex is already past it for this round.
									role.RoundState=BattleDef.ERoleRoundState.eRound_Idle;
									_currentActionlist.Remove(role);
									if (!role.IsDead())
									{
										role.RoundBuffer(BattleDef.EBufferRoundTimeType.ActionAfter);
										role.UseBuffer(this, BattleDef.EBufferUseTimeType.ActionAfter, null, null);
										role.RemoveTimeOutBuffer();
									}
								}
							}
						}
						
						UpdateActionList(isangerskilling);
					}
				}
				
				
				
			}
		}
	    /// <summary>
	    /// Picks the next actor when nobody is acting, or lets a same-camp role join after a wait.
	    /// It does nothing while an anger skill is active.
	    /// </summary>
	    protected virtual void UpdateActionList(bool isAngerSkill)
		{
			if (!isAngerSkill)
			{
				if(!_isWaitForStory&&!IsSubstitution())
				{
					_attackCountFrame++;
				}
				BattleRole role=null;
				if (_currentActionlist.Count==0)
				{
					if(!_isWaitForStory&&!IsSubstitution())
					{
						// Scans forward for the first living, idle role. When AIRun returns true,
						// that role is consumed without being added to the current list.
						while (_actionIndex<_actionList.Count)
						{
							role=_actionList[_actionIndex];
							_actionIndex++;
							if (role!=null)
							{
								if (!role.IsDead()&&role.RoundState==BattleDef.ERoleRoundState.eRound_Idle)
								{
									_attackCountFrame=0;
									if (role.AIRun())
									{
										break;
									}
									_currentActionlist.Insert(0, role);
									break;
								}
							}
						}
					}
					// Runs on every frame with no current actor, even while paused for a story or
					// a substitution, so a win is detected at once.
					CountRound();
				}
				else
				{
					if(!_isWaitForStory&&!IsSubstitution())
					{
						// After 20 frames the next living idle role joins only if it is in the
						// same camp as the newest actor. For example, if A0 acts and D0 is null,
						// the scan skips D0 and A1 joins. A living idle D0 would stop the scan
						// instead.
						if (_attackCountFrame>=20)
						{
							for (int i=_actionIndex; i<_actionList.Count; i++)
							{
								role=_actionList[i];
								BattleDef.ECampType campType=_currentActionlist[0].CampType;
								if (role!=null)
								{
									if (!role.IsDead()&&role.RoundState==BattleDef.ERoleRoundState.eRound_Idle)
									{
										if (role.CampType!=campType)
										{
											break;
										}
										_attackCountFrame=0;
										if (!role.AIRun())
										{
											_currentActionlist.Insert(0, role);
										}
										_actionIndex=i+1;
										break;
									}
								}
							}
						}
					}
				}
				

			}
			
		}

	    /// <summary>
	    /// Sets _isOver when either camp is wiped out. When the action list is used up with nobody
	    /// acting, it either ends the battle at the round cap or moves to the next round and offers
	    /// an automatic ghost skill.
	    /// </summary>
	    protected virtual void CountRound()
		{
			_result=GetResult();
			if (_result!=BattleDef.ECampType.none)
			{
				_isOver=true;
			}
			if (!_isOver&&_currentActionlist.Count==0&&_actionIndex>=_actionList.Count)
			{
				_actionIndex=0;
				if (_currentRound>=_maxRound)
				{
					_isOver=true;
				}
				else
				{
					_currentRound++;
					AddAutoGhostSkill();
					DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateRoundNum, this);
				}
				
			}
		}
		/// <summary>
		/// Returns true only when every living role in the action list reports that its move back
		/// is done.
		/// </summary>
		protected bool UpdateMoveBack()
		{
		    bool isOver=true;
			for (int i=0; i<_actionList.Count; i++)
			{
				if (_actionList[i]!=null&&!_actionList[i].IsDead())
				{
					if (!_actionList[i].UpdateMoveBack(this))
					{
						isOver=false;
					}
				}
			}
			return isOver;
		}
		
		public void Start()
		{
			_isStart=true;
			DispatchEvent(BattleEventDef.ESceneEvent.eScene_BattleStart, this);
		}
		
		/// <summary>
		/// isOverRound forces a defender win and overrides any earlier _result.
		/// </summary>
		protected void GameOver(bool isOverRound)
		{
			if (isOverRound)
			{
				_result=BattleDef.ECampType.eCampType_Defense;
			}
			DispatchEvent(BattleEventDef.ESceneEvent.eScene_BattleOver, this);
		}
		
		public int Frame
		{
			get { return _frame; }
		}

		public BattleRole[] Attackers
		{
			get { return _attackers; }
		}
		public BattleRole[] Defensers
		{
			get { return _defensers; }
		}

		public int CurrentRound
		{
			get { return _currentRound; }
		}
		public int MaxRound
		{
			get { return _maxRound; }
		}
		public BattleDef.ECampType Result
		{
			get { return _result; }
		}
		
		public bool IsOver
		{
			get { return _isOver; }
		}
		
		public virtual int ActionIndex
		{
			get { return _actionIndex; }
		}
		public virtual int ActionListCount
		{
			get { return _actionList.Count; }
		}
		
		public int LastAttackGhostRound
		{
			get { return _lastAttackGhostRound; }
		}
		
		/// <summary>
		/// The setter writes the value straight in, without the clamp and change event that
		/// AddPowerPoint applies.
		/// </summary>
		public int AttackerPowerPoint
		{
			get { return _attackerPowerPoint; }
			set { _attackerPowerPoint=value; }
		}

	    public BattleDef.EBattleSceneType Type
		{
			get { return _type; }
		}
	    public BattleDef.EFormationType FormationType
		{
			get { return _formationType; }
		}

		public BattleDef.EFormationDirection FormationDirection
		{
			get { return _formationDirection; }
		}

		public bool IsStart
		{
			get { return _isStart; }
		}

		public BattleDef.EBattleDataType battleDataType
		{
			get { return _battleDataType; }
		}
	    public List<BattleRole> AllAttacker
		{
			get { return _allAttacker; }
		}
		public List<BattleRole> AllDefenser
		{
			get { return _allDefenser; }
		}
		public float[][]  GetPostions(BattleDef.ECampType campType)
		{
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				return _attackerPostions;
			}
			return _defensePostions;
		}
		/// <summary>
		/// A role not found among the attackers, null included, is treated as a defender.
		/// </summary>
		public virtual BattleRole[] GetSelfRoleDatas(BattleRole self)
		{
			int index=Array.IndexOf(_attackers, self);
			if (index>=0)
			{
				return _attackers;
			}
			return _defensers;
		}
    	
		public virtual BattleRole[] GetSelfRoleDatas(BattleDef.ECampType campType)
		{
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				return _attackers;
			}
			return _defensers;
		}
		public virtual BattleRole[] GetEnemyRoleDatas(BattleRole self)
		{
			int index=Array.IndexOf(_attackers, self);
			if (index>=0)
			{
				return _defensers;
			}
			return _attackers;
		}
    	
		public virtual BattleRole[] GetEnemyRoleDatas(BattleDef.ECampType campType)
		{
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				return _defensers;
			}
			return _attackers;
		}
    	
		/// <summary>
		/// The swap and swap back make the result always name the real winning camp. The order
		/// matters only when both camps are wiped out: the first-acting camp is checked first and
		/// loses. For example, with the attackers first and everyone dead, the result is Defense. A
		/// camp with only null slots counts as wiped out.
		/// </summary>
		protected virtual BattleDef.ECampType GetResult()
		{
			BattleRole[] attackers=null;
			BattleRole[] defensers=null;
			if (_isAttackerFirst)
			{
				attackers=_attackers;
				defensers=_defensers;
			}
			else
			{
				attackers=_defensers;
				defensers=_attackers;
			}
			
			bool isAttackAllDead=true;
			for (int i=0; i<attackers.Length; i++)
			{
				if (attackers[i]!=null&&!attackers[i].IsDead())
				{
					isAttackAllDead=false;
					break;
				}
			}
			bool isDefenseAllDead=true;
			for (int i=0; i<defensers.Length; i++)
			{
				if (defensers[i]!=null&&!defensers[i].IsDead())
				{
					isDefenseAllDead=false;
					break;
				}
			}
			
			BattleDef.ECampType returnValue=BattleDef.ECampType.none;
			if (isAttackAllDead)
			{
				if (_isAttackerFirst)
				{
					returnValue=BattleDef.ECampType.eCampType_Defense;
				}
				else
				{
					returnValue=BattleDef.ECampType.eCampType_Attack;
				}
			}
			else if (isDefenseAllDead)
			{
				if (_isAttackerFirst)
				{
					returnValue=BattleDef.ECampType.eCampType_Attack;
				}
				else
				{
					returnValue=BattleDef.ECampType.eCampType_Defense;
				}
			}
			return returnValue;
		}
    	




    	
		/// <summary>
		/// Unlike AddAngerSkill, this skips the membership and anger checks and is not recorded in
		/// _allAngerSkillList. It still drains all of the role's anger at once.
		/// </summary>
		public void AddAngerSkillByStory(BattleRole battleRole)
		{
			battleRole.IsUseAngerSkill=true;
			int anger=battleRole.GetAnger();
			battleRole.DecrAnger(anger, false);
			BattleSkillCmd cmd=new BattleSkillCmd(battleRole.Uid, _frame, _currentRound, anger, false, false);
			_tempAngerSkillList.Insert(0, cmd);
			_tempAngerSkillList.Sort((BattleSkillCmd a, BattleSkillCmd b)=>{ return CompareCmd(a,b); });
		}
    	
		/// <summary>
		/// Drains all current anger now and stores that amount on the command. Player commands
		/// (auto false) are also recorded for GetBattleSkillCmdList.
		/// </summary>
		public virtual bool AddAngerSkill(BattleRole battleRole, bool auto)
		{
			if (HasBattleRole(battleRole)&&battleRole.CanUseAngerSkill())
			{
				battleRole.IsUseAngerSkill=true;
				int anger=battleRole.GetAnger();
				battleRole.DecrAnger(anger, false);
				
				BattleLog.Debug("SpeadSkill2:", battleRole, anger, "  "+_frame);
				BattleSkillCmd cmd=new BattleSkillCmd(battleRole.Uid, _frame, _currentRound, anger, false, auto);
				_tempAngerSkillList.Insert(0, cmd);
				if (!auto)
				{
					_allAngerSkillList.Insert(0, cmd);
				}
				// CompareCmd orders by frame from highest to lowest, and the update loops walk
				// from the end, so the earliest-frame command is handled first.
				_tempAngerSkillList.Sort((BattleSkillCmd a, BattleSkillCmd b)=>{ return CompareCmd(a,b); });
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Moves at most one due command per frame from the temp list to the active list, with the
		/// role set to SkillIdle. It then runs every due active command and returns true while any
		/// active command exists, due or not.
		/// </summary>
		protected virtual bool UpdateAngerSkill()
		{
			bool returnValue=false;
			if (!_isWaitForStory&&!IsSubstitution())
			{
				if (_tempAngerSkillList.Count>0)
				{
					BattleRole role=null;
					for (int i=_tempAngerSkillList.Count-1; i>=0; i--)
					{
						if (_frame>=_tempAngerSkillList[i].Frame)
						{
							role=GetBattleRole(_tempAngerSkillList[i].Uid);
							if (role==null)
							{
								_tempAngerSkillList.RemoveAt(i);
								break;
							}
							// A command marked IsDecrAnger drains anger here instead. If the role
							// can no longer use the skill, the command is dropped.
							if (_tempAngerSkillList[i].IsDecrAnger)
							{
								if (role.CanUseAngerSkill())
								{
									int anger=role.GetAnger();
									role.DecrAnger(anger, false);
									BattleLog.Debug("SpeadSkill:", role, anger, "  "+_frame);
								}
								else
								{
									_tempAngerSkillList.RemoveAt(i);
									role.IsUseAngerSkill=false;
									break;
								}
							}
							
							role.RoundState=BattleDef.ERoleRoundState.eRound_SkillIdle;
							_tempAngerSkillList[i].Frame=_frame;
							_angerSkillList.Insert(0, _tempAngerSkillList[i]);
							_tempAngerSkillList.RemoveAt(i);
							break;
						}
					}
				}
				
				
			}
			if (_angerSkillList.Count>0)
			{
				for (int i=_angerSkillList.Count-1; i>=0; i--)
				{
					if (_frame>=_angerSkillList[i].Frame)
					{
						BattleRole role=GetBattleRole(_angerSkillList[i].Uid);
						if (role!=null&&!role.IsDead()&&role.RoundState<BattleDef.ERoleRoundState.eRound_SkillOver)
						{
							if (role.RoundState==BattleDef.ERoleRoundState.eRound_SkillIdle)
							{
								// Starting an anger skill pulls the role out of its normal action,
								// and it is reset to Idle before UseSkill.
								_currentActionlist.Remove(role);
								role.RoundState=BattleDef.ERoleRoundState.eRound_Idle;
								role.UseSkill(BattleDef.ESkillType.eAnger, _angerSkillList[i].Anger, _angerSkillList[i].Auto);
							}
							role.Update(this);
						}
						else if (role!=null)
						{
				
							role.IsUseAngerSkill=false;
							role.RoundState=BattleDef.ERoleRoundState.eRound_Idle;
							_angerSkillList.RemoveAt(i);
						}
					}
				}
				returnValue=true;
			}
			else
			{
				// A new automatic anger skill is tried only when no anger skill is active and the
				// battle is still undecided.
				BattleDef.ECampType result=GetResult();
				if(result==BattleDef.ECampType.none)
				{
					AddAutoAngerSkill();
				}
			}
			return returnValue;
		}
    	
    	
		/// <summary>
		/// Queues an anger skill for the first eligible auto-skill role in turn order, skipping
		/// roles under WarCry or Charm. At most one is queued per call.
		/// </summary>
		protected virtual void AddAutoAngerSkill()
		{
		    BattleRole role=null;
		    bool isOK=false;
			for (int i=0; i<_actionList.Count; i++)
			{
				role=_actionList[i];
				if (role!=null&&!role.IsDead()
						&&role.RoundState<BattleDef.ERoleRoundState.eRound_ActionOver
						&&role.RoundState==BattleDef.ERoleRoundState.eRound_Idle
						&&role.AutoSkill&&!role.CheckControl(BattleDef.EControlType.WarCry)&&!role.CheckControl(BattleDef.EControlType.Charm))
				{
					isOK=AddAngerSkill(role, true);
					if (isOK)
					{
						return;
					}
				}
			}
		}
		/// <summary>
		/// Once 50 commands have been recorded, further commands are dropped and never applied.
		/// Every accepted command, player or AI, is recorded.
		/// </summary>
		public void AddAutoCmd(BattleRole battleRole, bool auto)
		{
			if (HasBattleRole(battleRole))
			{
				BattleAutoCmd cmd=new BattleAutoCmd(battleRole.Uid, _frame, _currentRound, auto);
				if (_allAutoList.Count<50)
				{
					_tempAutoList.Insert(0, cmd);
			        _allAutoList.Insert(0, cmd);
				}
				
				
			}
		}
		/// <summary>
		/// Moves every due pending command in the same frame, since this loop does not break. Then
		/// each due active command sets its role's AutoSkill flag and is removed.
		/// </summary>
		public virtual void UpdateAutoCmd()
		{
			if (_tempAutoList.Count>0)
			{
				BattleRole role=null;
				for (int i=_tempAutoList.Count-1; i>=0; i--)
				{
					if (_frame>=_tempAutoList[i].Frame)
					{
						role=GetBattleRole(_tempAutoList[i].Uid);
						if (role==null)
						{
							_tempAutoList.RemoveAt(i);
						}
						else
						{
							if (role.CampType==BattleDef.ECampType.eCampType_Attack)
							{
								_isPlayerSelectAuto=_tempAutoList[i].Auto;
							}
							_tempAutoList[i].Frame=_frame;
							_autoList.Insert(0, _tempAutoList[i]);
							_tempAutoList.RemoveAt(i);
						}
					}
					
				}
			}
			
			
			if (_autoList.Count>0)
			{
				BattleRole role=null;
				for (int i=_autoList.Count-1; i>=0; i--)
				{
					if (_frame>=_autoList[i].Frame)
					{
						role=GetBattleRole(_autoList[i].Uid);
						if (role!=null)
						{
							role.AutoSkill=_autoList[i].Auto;
						}
						_autoList.RemoveAt(i);
					}
				}
			}
		}
		/// <summary>
		/// Array.IndexOf matches null against empty slots, so a null argument returns true whenever
		/// any slot is empty.
		/// </summary>
		public virtual bool HasBattleRole(BattleRole battleRole)
		{
			int index=-1;
			index=Array.IndexOf(_attackers, battleRole);
			if (index>=0)
			{
				return true;
			}
			index=Array.IndexOf(_defensers, battleRole);
			if (index>=0)
			{
				return true;
			}
			return false;
		}
    	
    	
		/// <summary>
		/// These return the live lists of player-issued commands, newest first, and not copies.
		/// </summary>
		public List<BattleAutoCmd> GetBattleAutoCmdList()
		{
			return _allAutoList;
		}
		
		public List<BattleSkillCmd> GetBattleSkillCmdList()
		{
			return _allAngerSkillList;
		}
		
		public List<GhostBattleSkillCmd> GetGhostSkillCmdList()
		{
			return _allGhostBattleSkillList;
		}
		
		
		public List<BattleSkillCmd> GetShapeChangeSkillCmdList()
		{
			return _allShapeChangeSkillList;
		}
    	
    
		/// <summary>
		/// Linear search by Uid, attackers first. A substitute that is still entering is not in a
		/// slot yet, so it is not found.
		/// </summary>
		public virtual BattleRole GetBattleRole(string uid)
		{
			if (_attackers!=null)
			{
				for (int i=0; i<_attackers.Length; i++)
				{
					if (_attackers[i]!=null&&_attackers[i].Uid==uid)
					{
						return _attackers[i];
					}
				}
			}
			if (_defensers!=null)
			{
				for (int i=0; i<_defensers.Length; i++)
				{
					if (_defensers[i]!=null&&_defensers[i].Uid==uid)
					{
						return _defensers[i];
					}
				}
			}
			
			
			return null;
		}
    	
    	
		/// <summary>
		/// These replace the pending or active list by reference, and the scene then sorts and
		/// removes entries directly in the list it was given.
		/// </summary>
		public void SetTempAngerSkillList(List<BattleSkillCmd> angerSkillList)
		{
			_tempAngerSkillList=angerSkillList;
		}
		
		public void SetAutoList(List<BattleAutoCmd> autoList)
		{
			_autoList=autoList;
		}
		
		public void SetTempGhostSkillList(List<GhostBattleSkillCmd> ghostSkillList)
		{
			_tempGhostBattleSkillList=ghostSkillList;
		}
		
		
		public void SetTempShapeChangeSkillList(List<BattleSkillCmd> shapeChangeSkillList)
		{
			_tempShapeChangeSkillList=shapeChangeSkillList;
		}
    	
    	
    	
		public BattleRole[] GetBattleRoles(BattleDef.ECampType campType)
		{
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				return _attackers;
			}
			return _defensers;
		}
    	
    	
		public virtual GhostData[] GetGhostData(BattleDef.ECampType campType)
		{
			GhostData[] returnValue=null;
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				returnValue=_attackGhostDatas;
			}
			else
			{
				returnValue=_defenseGhostDatas;
			}
			return returnValue;
		}
    	
		public virtual GhostData GetGhostData(string uid)
		{
			for (int i=0; _attackGhostDatas!=null&&i<_attackGhostDatas.Length; i++)
			{
				if (_attackGhostDatas[i]!=null&&_attackGhostDatas[i].Uid==uid)
				{
					return _attackGhostDatas[i];
				}
			}
			for (int i=0; _defenseGhostDatas!=null&&i<_defenseGhostDatas.Length; i++)
			{
				if (_defenseGhostDatas[i]!=null&&_defenseGhostDatas[i].Uid==uid)
				{
					return _defenseGhostDatas[i];
				}
			}
			return null;
		}
		
		/// <summary>
		/// Records the camp's ghost round at once, so CheckGhostBattleSkill refuses another ghost
		/// for that camp until the next round.
		/// </summary>
		public virtual bool AddGhostBattleSkill(BattleDef.ECampType campType, string uid, bool auto)
		{
		    bool canAdd=CheckGhostBattleSkill(campType, uid);
			if (canAdd)
			{
				GhostBattleSkillCmd cmd=new GhostBattleSkillCmd(uid, campType, false, _frame, _currentRound);
				_tempGhostBattleSkillList.Insert(0, cmd);
				if (!auto)
				{
					_allGhostBattleSkillList.Insert(0, cmd);
				}
				
				_tempGhostBattleSkillList.Sort((GhostBattleSkillCmd a, GhostBattleSkillCmd b)=>{ return CompareCmd(a,b); });
				if (campType==BattleDef.ECampType.eCampType_Attack)
				{
					_lastAttackGhostRound=_currentRound;
				}
				else
				{
					_lastDefenseGhostRound=_currentRound;
				}
				DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateActionIndex, this);
				return true;
				 
			}
			return false;
		}
    	
    	
		/// <summary>
		/// Only runs when no ghost skill is running. The first-acting camp is tried first, then the
		/// other camp. Each camp needs a usable ghost and at least one role with AutoSkill, and at
		/// most one ghost skill is queued per call.
		/// </summary>
		protected virtual void AddAutoGhostSkill()
		{
			if (_currentGhostData==null)
			{
				BattleRole[] actions=_attackers;
				BattleRole[] defenses=_defensers;
				GhostData[] actionGhostDatas=_attackGhostDatas;
				GhostData[] defenseGhostDatas=_defenseGhostDatas;
				BattleDef.ECampType campType=BattleDef.ECampType.eCampType_Attack;
				if (!_isAttackerFirst)
				{
					actions=_defensers;
					defenses=_attackers;
					actionGhostDatas=_defenseGhostDatas;
					defenseGhostDatas=_attackGhostDatas;
					campType=BattleDef.ECampType.eCampType_Defense;
				}
				if (actionGhostDatas!=null)
				{
					for (int i=0; i<actionGhostDatas.Length; i++)
					{
						if (actionGhostDatas[i]!=null&&CheckGhostBattleSkill(campType, actionGhostDatas[i].Uid))
						{
							for (int j=0; j<actions.Length; j++)
							{
								if (actions[j]!=null&&actions[j].AutoSkill)
								{
									AddGhostBattleSkill(campType, actionGhostDatas[i].Uid, true);
									return;
								}
							}
							
						}
					}
				}
				// The camp is flipped so that the second block checks the other side's ghosts
				// under that side's camp type.
				if (campType==BattleDef.ECampType.eCampType_Attack)
				{
					campType=BattleDef.ECampType.eCampType_Defense;
				}
				else if (campType==BattleDef.ECampType.eCampType_Defense)
				{
					campType=BattleDef.ECampType.eCampType_Attack;
				}
				if (defenseGhostDatas!=null)
				{
					for (int i=0; i<defenseGhostDatas.Length; i++)
					{
						if (defenseGhostDatas[i]!=null&&CheckGhostBattleSkill(campType, defenseGhostDatas[i].Uid))
						{
							for (int j=0; j<defenses.Length; j++)
							{
								if (defenses[j]!=null&&defenses[j].AutoSkill)
								{
									AddGhostBattleSkill(campType, defenseGhostDatas[i].Uid, true);
									return;
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// Qualifies a ghost only while its Skill is still null and its camp's last ghost round is
		/// below the current round. For example, with a last round of 1, round 1 is refused and
		/// round 2 is accepted.
		/// </summary>
		protected virtual bool CheckGhostBattleSkill(BattleDef.ECampType campType, string uid)
		{
			int lastRound=0;
			GhostData[] ghostDatas=null;
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				lastRound=_lastAttackGhostRound;
				ghostDatas=_attackGhostDatas;
			}
			else
			{
				lastRound=_lastDefenseGhostRound;
				ghostDatas=_defenseGhostDatas;
			}
			if (ghostDatas!=null && lastRound < _currentRound)
			{
				for (int i=0; i<ghostDatas.Length; i++)
				{
					if (ghostDatas[i]!=null&&ghostDatas[i].Skill==null&&ghostDatas[i].Uid==uid)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// Starts at most one due ghost command per frame, and only when none is running. A failed
		/// check drops the command only if IsResetCD is set; otherwise it runs anyway. Returns true
		/// while the running ghost skill's Update reports that it is still active.
		/// </summary>
		protected virtual bool UpdateGhostBattleSkill()
		{
			bool returnValue=false;
			if (!_isWaitForStory&&!IsSubstitution())
			{
				if (_currentGhostData==null&&_tempGhostBattleSkillList.Count>0)
				{
					for (int i=_tempGhostBattleSkillList.Count-1; i>=0; i--)
					{
						if (_frame>=_tempGhostBattleSkillList[i].Frame)
						{
							bool canUse=CheckGhostBattleSkill(_tempGhostBattleSkillList[i].CampType, _tempGhostBattleSkillList[i].Uid);
							if (canUse||!_tempGhostBattleSkillList[i].IsResetCD)
							{
								BattleDef.ECampType campType=_tempGhostBattleSkillList[i].CampType;
								if (campType==BattleDef.ECampType.eCampType_Attack)
								{
									_lastAttackGhostRound=_currentRound;
								}
								else
								{
									_lastDefenseGhostRound=_currentRound;
								}
								_tempGhostBattleSkillList[i].Frame=_frame;
								_tempGhostBattleSkillList[i].Round=_currentRound;
								_currentGhostData=GetGhostData(_tempGhostBattleSkillList[i].Uid);
								// InitSkill is called before Skill is used.
								_currentGhostData.InitSkill();
								_currentGhostData.Skill.Use(this, campType, GetSelfRoleDatas(campType), GetEnemyRoleDatas(campType));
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
				// While paused for a story or a substitution, the action-index event is still
				// dispatched every frame.
				DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateActionIndex, this);
			}
			
			if (_currentGhostData!=null)
			{
				returnValue=_currentGhostData.Skill.Update(this);
				if (!returnValue)
				{
					_currentGhostData=null;
					// When a ghost skill finishes, another automatic ghost skill is tried at once.
					AddAutoGhostSkill();
				}
			}
			return returnValue;
		}
    	
		protected virtual bool CanUseShapeChangeSkill(BattleRole battleRole)
		{
			// Needs the role's own readiness and a full camp power of exactly 100.
			return battleRole.CanUseShapeChangeSkill() && GetPowerPoint(battleRole.CampType)==Max_POWER_POINT;
		}
		protected virtual int GetPowerPoint(BattleDef.ECampType campType)
		{
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				return _attackerPowerPoint;
			}
			return _defenserPowerPoint;
		}
		protected virtual void ReducePowerPoint(BattleDef.ECampType campType)
		{
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				_attackerPowerPoint=0;
			}
			else
			{
				_defenserPowerPoint=0;
			}
			
			DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateChangePower, this, campType);
		}
		protected virtual void AddPowerPoint(BattleRole role)
		{
			BattleDef.ECampType campType=role.CampType;
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				// The counter of the opposing camp rises by 15 and is clamped at 100, but the
				// event carries the actor's camp.
				_defenserPowerPoint+=PER_POWER_POINT;
				_defenserPowerPoint=Math.Min(Max_POWER_POINT, _defenserPowerPoint);
			}
			else
			{
				_attackerPowerPoint+=PER_POWER_POINT;
				_attackerPowerPoint=Math.Min(Max_POWER_POINT, _attackerPowerPoint);
			}
			
			
			DispatchEvent(BattleEventDef.ESceneEvent.eScene_UpdateChangePower, this, campType);
		}
    	
		/// <summary>
		/// Spends the whole camp power point when the command is queued. The command carries zero
		/// anger.
		/// </summary>
		public virtual bool AddShapeChangeSkill(BattleRole battleRole, bool auto)
		{
			if (HasBattleRole(battleRole)&&CanUseShapeChangeSkill(battleRole))
			{
				battleRole.IsUseAngerSkill=true;
				ReducePowerPoint(battleRole.CampType);
				BattleSkillCmd cmd=new BattleSkillCmd(battleRole.Uid, _frame, _currentRound, 0, false, auto);
				_tempShapeChangeSkillList.Insert(0, cmd);
				if (!auto)
				{
					_allShapeChangeSkillList.Insert(0, cmd);
				}
				_tempShapeChangeSkillList.Sort((BattleSkillCmd a, BattleSkillCmd b)=>{ return CompareCmd(a,b); });
				return true;
			}
			return false;
		}
    	
		/// <summary>
		/// Works like UpdateAngerSkill, with three differences: readiness depends on camp power, a
		/// finished role is also removed from the current actors, and an automatic shape-change
		/// skill is tried whenever no command is active, whether the battle is decided or not.
		/// </summary>
		protected virtual bool UpdateShapeChangeSkill()
		{
			bool returnValue=false;
			if (!_isWaitForStory&&!IsSubstitution())
			{
				if (_tempShapeChangeSkillList.Count>0)
				{
					BattleRole role=null;
					for (int i=_tempShapeChangeSkillList.Count-1; i>=0; i--)
					{
						if (_frame>=_tempShapeChangeSkillList[i].Frame)
						{
							role=GetBattleRole(_tempShapeChangeSkillList[i].Uid);
							if (role==null)
							{
								_tempShapeChangeSkillList.RemoveAt(i);
								break;
							}
							if (_tempShapeChangeSkillList[i].IsDecrAnger)
							{
								if (CanUseShapeChangeSkill(role))
								{
									ReducePowerPoint(role.CampType);
								}
								else
								{
									role.IsUseAngerSkill=false;
									_tempShapeChangeSkillList.RemoveAt(i);
									break;
								}
							}
							role.RoundState=BattleDef.ERoleRoundState.eRound_SkillIdle;
							_tempShapeChangeSkillList[i].Frame=_frame;
							_shapeChangeSkillList.Insert(0, _tempShapeChangeSkillList[i]);
							_tempShapeChangeSkillList.RemoveAt(i);
							break;
						}
					}
				}
			}
			
			
			if (_shapeChangeSkillList.Count>0)
			{
				for (int i=_shapeChangeSkillList.Count-1; i>=0; i--)
				{
					if (_frame>=_shapeChangeSkillList[i].Frame)
					{
						BattleRole role=GetBattleRole(_shapeChangeSkillList[i].Uid);
						if (role!=null&&!role.IsDead()&&role.RoundState<BattleDef.ERoleRoundState.eRound_SkillOver)
						{
							if (role.RoundState==BattleDef.ERoleRoundState.eRound_SkillIdle)
							{
								role.RoundState=BattleDef.ERoleRoundState.eRound_Idle;
								role.UseSkill(BattleDef.ESkillType.eShapeChange, 0, _shapeChangeSkillList[i].Auto);
								// The skill's CurrentRound is reset to its Round each time it
								// starts.
								role.ShapeChangeSkill.CurrentRound=role.ShapeChangeSkill.Round;
							}
							role.Update(this);
						}
						else if (role!=null)
						{
							role.RoundState=BattleDef.ERoleRoundState.eRound_Idle;
							role.IsUseAngerSkill=false;
							_currentActionlist.Remove(role);
							_shapeChangeSkillList.RemoveAt(i);
						}
				
					}
				}
				returnValue=true;
			}
			else
			{
				AddAutoShapeChangeSkill();
			}
			
			return returnValue;
		}
    	
    	
		/// <summary>
		/// Returns true once one eligible auto-skill role in turn order has been queued. The scan
		/// stops at the first success.
		/// </summary>
		protected bool AddAutoShapeChangeSkill()
		{

		    BattleRole role=null;
		    bool isOK=false;
			for (int i=0; i<_actionList.Count; i++)
			{
				role=_actionList[i];
				if (role!=null&&!role.IsDead()
						&&role.RoundState<BattleDef.ERoleRoundState.eRound_ActionOver
						&&role.RoundState==BattleDef.ERoleRoundState.eRound_Idle
						&&role.AutoSkill&&!role.CheckControl(BattleDef.EControlType.WarCry)&&!role.CheckControl(BattleDef.EControlType.Charm))
				{
					isOK=AddShapeChangeSkill(role, true);
					if (isOK)
					{
						break;
					}
				}
			}
			return isOK;
		}
		
		
		/// <summary>
		/// Puts non-null commands before nulls and higher frames before lower ones. For example,
		/// frames 5, 9 and 7 sort to 9, 7, 5, so the loops that walk from the end reach frame 5
		/// first.
		/// </summary>
		protected int CompareCmd(BattleCmd a, BattleCmd b)
		{
			if (a==null&&b==null)
			{
				return 0;
			}
			if (a!=null&&b==null)
			{
				return -1;
			}
			if (a==null&&b!=null)
			{
				return 1;
			}
			
			if (a.Frame>b.Frame)
			{
				return -1;
			}
			return 1;
		}
		
		/// <summary>
		/// Sums AllHurt over the roles now in the camp's slots plus every ghost whose skill has
		/// been created. Roles already replaced by substitutes are not counted.
		/// </summary>
		public virtual int GetCampHurt(BattleDef.ECampType campType)
		{
			BattleRole[] roles=_attackers;
			GhostData[] ghostDatas=_attackGhostDatas;
			if (campType==BattleDef.ECampType.eCampType_Defense)
			{
				roles=_defensers;
				ghostDatas=_defenseGhostDatas;
			}
			int returnValue=0;
			for (int i=0; i<roles.Length; i++)
			{
				if (roles[i]!=null)
				{
					returnValue+=roles[i].AllHurt;
				}
			}
			if (ghostDatas!=null)
			{
				for (int i=0; i<ghostDatas.Length; i++)
				{
					if (ghostDatas[i]!=null&&ghostDatas[i].Skill!=null)
					{
						returnValue+=ghostDatas[i].Skill.AllHurt;
					}
				}
			}
			
			return returnValue;
		}
		public void RemoveAllBuffer()
		{
			for (int i=0; i<_attackers.Length; i++)
			{
				if (_attackers[i]!=null)
				{
					_attackers[i].RemoveAllBuffer();
				}
			}
			for (int i=0; i<_defensers.Length; i++)
			{
				if (_defensers[i]!=null)
				{
					_defensers[i].RemoveAllBuffer();
				}
			}
		}
		/// <summary>
		/// Checks only the roles' own shape-change readiness and ignores the camp power point that
		/// CanUseShapeChangeSkill also needs.
		/// </summary>
		public bool CheckAllShapeSkill(BattleDef.ECampType campType)
		{
			if (campType==BattleDef.ECampType.eCampType_Attack)
			{
				for (int i=0; i<_attackers.Length; i++)
				{
					if (_attackers[i]!=null)
					{
						if (_attackers[i].CanUseShapeChangeSkill())
						{
							return true;
						}
					}
				}
			}
			else
			{
				for (int i=0; i<_defensers.Length; i++)
				{
					if (_defensers[i]!=null)
					{
						if (_defensers[i].CanUseShapeChangeSkill())
						{
							return true;
						}
					}
				}
			}
			return false;
		}
    	
    	
		/// <summary>
		/// An empty replaced Uid makes UpdateSubsitution insert the new role into the action list
		/// rather than overwrite an entry.
		/// </summary>
		public void AddSubstitutionByStory(BattleRoleData roleData, bool isAttacker)
		{
			BattleRole role=null;
			if (isAttacker)
			{
				role=AddAttacker(roleData, false);
			}
			else
			{
				role=AddDefenser(roleData, false);
			}
			Substitution substitution=new Substitution(role, "");
			_substitutionList.Add(substitution);
			DispatchEvent(BattleEventDef.ESceneEvent.eScene_AddSubstitution, substitution);
		}
		
		/// <summary>
		/// Each frame at most one dead attacker and one dead defender are replaced. The substitute
		/// takes the dead role's slot index, and the dead role is given the bench index so it is
		/// not picked again while it still holds the slot during the substitute's entry.
		/// </summary>
		protected virtual void UpdateSubsitution()
		{
			BattleRoleData roleData=null;
			Substitution substitution=null;
			BattleRole role=null;
			for (int i=0; i<_attackers.Length; i++)
			{
				// A dead role that still holds its own slot index has not been replaced yet. Once
				// swapped, its index no longer matches i.
				if (_attackers[i]!=null&&_attackers[i].IsDead()&&_attackers[i].PostionIndex==i)
				{
					roleData=GetSubsitution(_attackRoleDatas);
					if (roleData!=null)
					{
						// Swaps indexes between the dead role and the bench data. For example, a
						// dead role in slot 2 and bench data at FIGHT_LENGTH end up with the data
						// at 2 and the dead role at FIGHT_LENGTH.
						int tempPostionIndex=roleData.PostionIndex;
					    roleData.PostionIndex=_attackers[i].PostionIndex;
						_attackers[i].UpdateRoleData();
					    _attackers[i].PostionIndex=tempPostionIndex;
						role=AddAttacker(roleData, false);
				        // Attacker substitutes take the player's last auto choice. Defender
				        // substitutes get AutoSkill true in AddDefenser.
				        role.AutoSkill=_isPlayerSelectAuto;
						substitution=new Substitution(role, _attackers[i].Uid);
						_substitutionList.Add(substitution);
						DispatchEvent(BattleEventDef.ESceneEvent.eScene_AddSubstitution, substitution);
						break;
					}
				}
			}
			for (int i=0; i<_defensers.Length; i++)
			{
				if (_defensers[i]!=null&&_defensers[i].IsDead()&&_defensers[i].PostionIndex==i)
				{
					roleData=GetSubsitution(_defenseRoleDatas);
					if (roleData!=null)
					{
						int tempPostionIndex=roleData.PostionIndex;
						roleData.PostionIndex=_defensers[i].PostionIndex;
						_defensers[i].UpdateRoleData();
					    _defensers[i].PostionIndex=tempPostionIndex;
						role=AddDefenser(roleData, false);
						substitution=new Substitution(role, _defensers[i].Uid);
						_substitutionList.Add(substitution);
						DispatchEvent(BattleEventDef.ESceneEvent.eScene_AddSubstitution, substitution);
						break;
					}
				}
			}
			if (IsSubstitution())
			{
				// Advances every pending entry each frame. A finished one takes its slot and is
				// added to the camp's role list.
				for (int i=_substitutionList.Count-1; i>=0; i--)
				{
					substitution=_substitutionList[i];
					substitution.Update();
					if (substitution.CheckRemove())
					{
						role=substitution.Role;
						_substitutionList.Remove(substitution);
						int index=role.PostionIndex;
						
						if (role.CampType==BattleDef.ECampType.eCampType_Attack)
						{
							_allAttacker.Add(role);
							_attackers[index] = role;
						}
						else
						{
							_allDefenser.Add(role);
							_defensers[index] = role;
						}
						DispatchEvent(BattleEventDef.ESceneEvent.eScene_AddedSubstitution, substitution);
						// A replacement takes over the dead role's exact entry in the action list,
						// which keeps the turn order.
						if (!string.IsNullOrEmpty(substitution.SubedUid))
						{
							for (int j=0; j<_actionList.Count; j++)
							{
								if (_actionList[j]!=null&&_actionList[j].Uid==substitution.SubedUid)
								{
									_actionList[j]=role;
									break;
								}
							}
						}
						else
						{
							// Otherwise it goes right after the first opposing role that follows
							// this camp's first entry. For example, a new attacker in A0, D0, A1,
							// D1 lands at index 2, after D0. If no such role exists, or that role
							// is last, it is appended.
							BattleRole firstOfCamp=_actionList.Find((BattleRole a)=>{ return a!=null&&a.CampType==role.CampType; });
							if (firstOfCamp!=null)
							{
								int indexInAction=_actionList.IndexOf(firstOfCamp);
								int insertIndex=-1;
								for (; indexInAction<_actionList.Count; indexInAction++)
								{
									if (_actionList[indexInAction]!=null&&_actionList[indexInAction].CampType!=role.CampType)
									{
										insertIndex=indexInAction;
										break;
									}
								}
								if (insertIndex>-1&&(insertIndex+1)<_actionList.Count)
								{
									_actionList.Insert(insertIndex+1, role);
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
		
		/// <summary>
		/// A benched substitute is living data parked at index FIGHT_LENGTH. The first one in array
		/// order is returned, or null when none remains.
		/// </summary>
		protected BattleRoleData GetSubsitution(BattleRoleData[] roleDatas)
		{
			int index=BattleRoleContainerData.FIGHT_LENGTH;
			for (int i=0; i<roleDatas.Length; i++)
			{
				if (roleDatas[i]!=null && !roleDatas[i].IsDead && roleDatas[i].PostionIndex==index)
				{
					return roleDatas[i];
				}
			}
			return null;
		}
		
		protected bool IsSubstitution()
		{
			return _substitutionList.Count>0;
		}
		/// <summary>
		/// Data whose index is past the slot array gets no role and returns null. With isAdd false,
		/// the role is built but not placed, because substitutions place it later. SilkRoad,
		/// Challenge and auto battles start attackers with auto skills on.
		/// </summary>
		protected virtual BattleRole AddAttacker(BattleRoleData roleData, bool isAdd=true)
		{
			int index=roleData.PostionIndex;
			BattleRole role=null;
			if (index<_attackers.Length)
			{
				role=new BattleRole();
			    role.Init(roleData, false, _attackerPostions[index], _formationDirection);
				if (_battleDataType==BattleDef.EBattleDataType.SilkRoad||_battleDataType==BattleDef.EBattleDataType.Challenge||_isAuto)
				{
					role.AutoSkill=true;
				}
				if (isAdd)
				{
					_allAttacker.Add(role);
			        _attackers[index]=role;
				}

			}
			return role;
		}
		
		/// <summary>
		/// Defenders always get AI and auto skills, and they are built with the Boss flag in boss
		/// scenes.
		/// </summary>
		protected BattleRole AddDefenser(BattleRoleData roleData, bool isAdd=true)
		{
			int index=roleData.PostionIndex;
			BattleRole role=null;
			if (index<_defensers.Length)
			{
				role=new BattleRole();
			    role.Init(roleData, _type==BattleDef.EBattleSceneType.Boss, _defensePostions[index], _formationDirection);
				role.InitAI(this);
				role.AutoSkill=true;
				if (isAdd)
				{
					_allDefenser.Add(role);
			        _defensers[index]=role;
				}
				
			}
			return role;
		}
		public void AddRoleByAI(BattleRoleData roleData)
		{
			
			
		}

	}
}
