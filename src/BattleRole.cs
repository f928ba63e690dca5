/*
 * Holds one combatant's battle state: base stats copied from its role data, current HP and anger,
 * position offsets, its skills and a list of buffers. Effective stats are not stored; each read
 * adds buffer contributions from GetBufferAddValue to the base values. Init must run first,
 * because positions, skills and several properties read the config and role data it loads, and
 * InitAI comes after that. UseSkill or UseSkillByStory picks _currentAutoSkill, which Update then
 * drives each tick. Changes to HP, anger and buffers are reported to listeners through
 * DispatchEvent.
 */
using System;
using System.Collections.Generic;
using BattleSystem.ResConfig;

namespace BattleSystem {
    public class BattleRole : GameEvent {
        private string _sid;
        private string _uid;
        /// <summary>
        /// Current position, which callers may move through Postion; _initPostion keeps the
        /// starting point.
        /// </summary>
        private SimpleVector3 _postion;
        private SimpleVector3 _initPostion;
        /// <summary>
        /// Offset from config hurtPostion1, with z possibly mirrored in InitPostions; HurtPostion
        /// adds it to the current position.
        /// </summary>
        private SimpleVector3 _hurtOffsetPostion;
        /// <summary>
        /// Always two entries, built from config hurtPostion2[0] and [1].
        /// </summary>
        private SimpleVector3[] _attackOffsetPostion;
        private SimpleVector3 _fightPointPosition;
        private int _index;
        /// <summary>
        /// DecrHP floors this at 0 and IncrHP caps it at MaxHP, but InitProperties and Relive
        /// assign it directly without clamping.
        /// </summary>
        private int _hp;
        private int _baseMaxHP;
        private int _basePhysicalAttack;
        private int _baseMagicAttack;
        private int _basePhysicalDefense;
        private int _baseMagicDefense;
        private int _baseHitRate;
        private int _baseDodgeRate;
        private int _baseCriticalRate;
        private int _baseResilienceRate;
        /// <summary>
        /// IncrAnger caps this at _maxStoreAnger, while _maxAnger is only the threshold
        /// CanUseAngerSkill checks, so anger can be stored above what a skill needs.
        /// </summary>
        private int _anger;
        private int _maxAnger;
        private int _maxStoreAnger;
        private BattleSkill _normalSkill;
        private BattleSkill _angerSkill;
        private BattleSkill _awakeSkill;
        private BattleSkill[] _storySkills;
        /// <summary>
        /// The anger skill as created at init, kept so ResetAngerSkill can undo a
        /// ChangeSkillByStory swap.
        /// </summary>
        private BattleSkill _tempAngerSkill;
        private ShapeChangeSkill _shapeChangeSkill;
        private BattleRoleConfig _roleConfig;
        private BattleRoleData _roleData;
        private MoveToTarget _moveBack;
        /// <summary>
        /// While true, both CanUseAngerSkill and CanUseShapeChangeSkill return false.
        /// </summary>
        private bool _isUseAngerSkill;
        private bool _autoSkill;
        /// <summary>
        /// The skill chosen by UseSkill or UseSkillByStory and run by Update; it stays null until
        /// one of those is called.
        /// </summary>
        private BattleSkill _currentAutoSkill;
        private bool _isBoss;
        /// <summary>
        /// Added to the summed absolute buffer values in AttackRate and DefenseRate; there is no
        /// separate base rate.
        /// </summary>
        private float _extendsAttackRate;
        private float _extendsDefenseRate;
        private int _allHurt;
        private BattleRoleAI _roleAI;
        /// <summary>
        /// Holds perpetual buffers created at init plus any added through AddBuffer; list order
        /// decides which shield ReduceHurt uses and which war cry GetWarCry returns.
        /// </summary>
        private List<Buffer> _bufferList = new List<Buffer>();

        public SimpleVector3 Postion {
            get { return _postion; }
            set { _postion = value; }
        }

        /// <summary>
        /// Follows the current position, so it moves with the role, unlike InitPostion.
        /// </summary>
        public SimpleVector3 HurtPostion {
            get { return _postion + _hurtOffsetPostion; }
        }

        public SimpleVector3 HurtOffetPostion {
            get { return _hurtOffsetPostion; }
        }

        public SimpleVector3[] AttackOffsetPostion {
            get { return _attackOffsetPostion; }
        }

        public SimpleVector3 FightPointPosition {
            get { return _fightPointPosition; }
        }

        public SimpleVector3 InitPostion {
            get { return _initPostion; }
        }

        /// <summary>
        /// Snapshot of PostionIndex taken in InitProperties; later writes to PostionIndex do not
        /// change it.
        /// </summary>
        public int Index {
            get { return _index; }
        }

        public int InitIndex {
            get { return _roleData.InitPostionIndex; }
        }

        public string Uid {
            get { return _uid; }
        }

        public string Sid {
            get { return _sid; }
        }

        public string NormalSkillID {
            get { return _normalSkill.ID; }
        }

        public int NormalSkillLevel {
            get { return _normalSkill.Level; }
        }

        public BattleSkill AwakeSkill {
            get { return _awakeSkill; }
        }

        public BattleSkill AngerSkill
        {
            get { return _angerSkill; }
        }
        public string AngerSkillID {
            get { return _angerSkill.ID; }
        }

        public int AngerSkillLevel {
            get { return _angerSkill.Level; }
        }

        public string SkillNameSound
        {
            get { return _angerSkill.SkillNameSound; }
        }
        public bool IsUseAngerSkill {
            get { return _isUseAngerSkill; }
            set { _isUseAngerSkill = value; }
        }
     

      

        public bool AutoSkill {
            get { return _autoSkill; }
            set { _autoSkill = value; }
        }
        public ShapeChangeSkill ShapeChangeSkill
        {
            get { return _shapeChangeSkill; }
        }

     

        public int HP {
            get { return _hp; }
        }

        public int MaxHP {
            // Percent buffers scale the base and absolute buffers are then added, with the float
            // result truncated. Example: base 1000, percent sum 0.2 and absolute sum 50 give 1000
            // * 1.2 + 50 = 1250.
            get { return (int)(_baseMaxHP * (1f + AddRateLife) + AddValueLife); }
        }

        public int HitRate
        {
            // Only absolute buffers count here; percent buffers of this attribute are ignored, and
            // the float sum is truncated toward zero. The same holds for the three rates below.
            get { return (int)(_baseHitRate + GetBufferAddValue(BattleDef.EBufferAttributeType.HitRate, BattleDef.EBufferValueType.Absolute)); }
        }

        public int DodgeRate
        {
            get { return (int)(_baseDodgeRate + GetBufferAddValue(BattleDef.EBufferAttributeType.DodgeRate, BattleDef.EBufferValueType.Absolute)); }
        }

        public int CriticalRate
        {
            get { return (int)(_baseCriticalRate + GetBufferAddValue(BattleDef.EBufferAttributeType.CriticalRate, BattleDef.EBufferValueType.Absolute)); }
        }

        public int ResilienceRate
        {
            get { return (int)(_baseResilienceRate + GetBufferAddValue(BattleDef.EBufferAttributeType.ResilienceRate, BattleDef.EBufferValueType.Absolute)); }
        }

        public BattleDef.ECampType CampType {
            get { return _roleData.CampType; }
        }

        public float AttackRate
        {
            // Pure float sum with no base value and no truncation, unlike the integer rates above.
            get { return GetBufferAddValue(BattleDef.EBufferAttributeType.AttackRate, BattleDef.EBufferValueType.Absolute) + _extendsAttackRate; }
        }

        public float DefenseRate
        {
            get { return GetBufferAddValue(BattleDef.EBufferAttributeType.DefenseRate, BattleDef.EBufferValueType.Absolute) + _extendsDefenseRate; }
        }

        public int MaxAnger {
            get { return _maxAnger; }
        }

        public int MaxStoreAnger {
            get { return _maxStoreAnger; }
        }

        public float DeathTime {
            get { return _roleConfig.deathTime; }
        }

        public float HurtTime {
            get { return _roleConfig.hurtTime; }
        }

        /// <summary>
        /// Absolute and percent MaxHp buffer sums, fed into MaxHP's formula.
        /// </summary>
        private float AddValueLife {
            get {
                return GetBufferAddValue(BattleDef.EBufferAttributeType.MaxHp, BattleDef.EBufferValueType.Absolute);
            }
        }

        private float AddRateLife {
            get {
                return GetBufferAddValue(BattleDef.EBufferAttributeType.MaxHp, BattleDef.EBufferValueType.Percent);
            }
        }

        public BattleSkill CurrentAutoSkill {
            get { return _currentAutoSkill; }
        }

        public string RoleName {
            get { return _roleData.RoleName; }
        }

        public bool IsBoss {
            get { return _isBoss; }
        }
        public int AllHurt
        {
            get { return _allHurt; }
            set { _allHurt = value; }
        }

        public int PostionIndex {
            get { return _roleData.PostionIndex; }
            set { _roleData.PostionIndex = value; }
        }

        public BattleRoleData RoleData {
            get { return _roleData; }
        }

        /// <summary>
        /// Order matters: _roleData and _roleConfig must be set before InitPostions reads CampType
        /// and the config offsets, and before InitSkill reads the config shape-change id.
        /// </summary>
        public void Init(BattleRoleData data, bool isBoss, float[] postionFloats, BattleDef.EFormationDirection formationDirection) {
            this._roleData = data;
            this._roleConfig = Config.get<BattleRoleConfig>(data.Sid);
            this._isBoss = isBoss;
            InitProperties();
            InitPostions(postionFloats, formationDirection);
            InitSkill(data);
            
        }

        /// <summary>
        /// Reads the config again by Sid; when no AI id is configured, _roleAI stays null and AIRun
        /// always returns false.
        /// </summary>
        public void InitAI(BattleScene _scene)
        {
            string AIconfigId = Config.get<BattleRoleConfig>(RoleData.Sid).AIconfigID;
            if(!string.IsNullOrEmpty(AIconfigId))
                _roleAI = new BattleRoleAI(AIconfigId, _scene, this);
        }



        /// <summary>
        /// A negative argument, the default, means the current buffed MaxHP. An explicit value is
        /// assigned as given, without a cap. Example: Relive() with MaxHP 1250 sets HP to 1250 and
        /// dispatches ResetHP.
        /// </summary>
        public void Relive(int maxHp = -1) {
            if (maxHp < 0 ) {
                maxHp = MaxHP;
            }
            _hp = maxHp;
            DispatchEvent(BattleEventDef.ERoleEvent.eRole_ResetHP);
        }

        /// <summary>
        /// Returns whether the AI used a skill this check; without an AI it returns false.
        /// </summary>
        public bool AIRun()
        {
            bool usedSkill = false;
            if (_roleAI != null)
                usedSkill = _roleAI.CheckAI();
            return usedSkill;
        }
        /// <summary>
        /// Re-announces every buffer currently in the list, not only perpetual ones, as an
        /// AddBuffer event with this role as both target and source.
        /// </summary>
        public void UpdatePerpetualBuffer() {
            for (int i = 0; i < _bufferList.Count; i++) {
                DispatchEvent(BattleEventDef.ERoleEvent.eRole_AddBuffer, this, _bufferList[i], this);
            }
        }

        public void UpdateFightPoint(SimpleVector3 vec) {
            _fightPointPosition = vec;
        }

        /// <summary>
        /// Copies every base stat once. Later buffer changes never alter these base fields; they
        /// only affect the computed getters.
        /// </summary>
        private void InitProperties() {
            this._sid = _roleData.Sid;
            this._uid = _roleData.Uid;
            this._hp = _roleData.Hp;
            this._baseMaxHP = _roleData.MaxHP;
            this._basePhysicalAttack = _roleData.PhysicalAttack;
            this._baseMagicAttack = _roleData.MagicAttack;
            this._basePhysicalDefense = _roleData.PhysicalDefense;
            this._baseMagicDefense = _roleData.MagicDefense;
            this._baseHitRate = _roleData.HitRate;
            this._baseDodgeRate = _roleData.DodgeRate;
            this._baseCriticalRate = _roleData.CriticalRate;
            this._baseResilienceRate = _roleData.ResilienceRate;
            this._anger = _roleData.Anger;
            this._maxAnger = _roleData.MaxAnger;
            this._maxStoreAnger = _roleData.MaxStoreAnger;
            this._index = _roleData.PostionIndex;
            this._extendsAttackRate = _roleData.ExtendAttackRate;
            this._extendsDefenseRate = _roleData.ExtendDefenseRate;
            
            // Null entries are skipped; each perpetual buffer is created fresh and bound to this
            // role as both owner and caster before it joins the list.
            if (_roleData.PerpetualBuffers != null && _roleData.PerpetualBuffers.Length > 0) {
                for (int i = 0; i < _roleData.PerpetualBuffers.Length; i++) {
                    if (_roleData.PerpetualBuffers[i] == null) {
                        continue;
                    }
                    Buffer buffer = _roleData.PerpetualBuffers[i].NewBuffer();
                    buffer.SetRole(this, this);
                    _bufferList.Add(buffer);
                }
            }
        }

        private void InitPostions(float[] postionFloats, BattleDef.EFormationDirection formationDirection) {
            this._postion = SimpleVector3.FloatToSimpleVector3(postionFloats);
            this._initPostion = SimpleVector3.FloatToSimpleVector3(postionFloats);
            this._hurtOffsetPostion = SimpleVector3.FloatToSimpleVector3(_roleConfig.hurtPostion1);
            // When attackers stand on the right or defenders on the left, the z of the config
            // offset is negated; the other two combinations keep the config sign.
            if (formationDirection == BattleDef.EFormationDirection.right && CampType == BattleDef.ECampType.eCampType_Attack
               || formationDirection == BattleDef.EFormationDirection.left && CampType == BattleDef.ECampType.eCampType_Defense) {
                this._hurtOffsetPostion.z = -_hurtOffsetPostion.z;
            }
            // Needs hurtPostion2 in the config to have at least two entries, because both indices
            // are read.
            this._attackOffsetPostion = new SimpleVector3[2];
            InitAttackOffsetPostion(0, formationDirection);
            InitAttackOffsetPostion(1, formationDirection);
        }

        /// <summary>
        /// Applies the same side rule as the hurt offset, per entry, so attack and hurt offsets
        /// always mirror together.
        /// </summary>
        private void InitAttackOffsetPostion(int index, BattleDef.EFormationDirection formationDirection) {
            _attackOffsetPostion[index] = SimpleVector3.FloatToSimpleVector3(_roleConfig.hurtPostion2[index]);
            if (formationDirection == BattleDef.EFormationDirection.right && CampType == BattleDef.ECampType.eCampType_Attack
               || formationDirection == BattleDef.EFormationDirection.left && CampType == BattleDef.ECampType.eCampType_Defense) {
                _attackOffsetPostion[index].z = -_attackOffsetPostion[index].z;
            }
        }

        private void InitSkill(BattleRoleData roleData) {
            this._normalSkill = roleData.NewNormalSkill();
            this._angerSkill = roleData.NewAngerSkill();
            this._awakeSkill = roleData.NewAwakeSkill();
            this._storySkills = roleData.NewStorySkills();
            // Saved before any story swap, so it always refers to the skill returned by
            // NewAngerSkill.
            this._tempAngerSkill = _angerSkill;

            this._shapeChangeSkill = roleData.NewShapeChangeSkill(_roleConfig.shapeChangeSkillId);          
        }

        /// <summary>
        /// Replaces the anger skill with the story skill whose ID matches; if several match the
        /// last one wins, and no match leaves the current skill unchanged.
        /// </summary>
        public void ChangeSkillByStory(string _id)
        {
            for (int i = 0; i < _storySkills.Length; i++)
            {
                if(_storySkills[i].ID == _id)
                    this._angerSkill = _storySkills[i];
            }
        }

        public void ResetAngerSkill()
        {
            this._angerSkill = _tempAngerSkill;
        }

        /// <summary>
        /// Only selects the anger skill; unlike UseSkill it sets no ConsumeAnger, Auto or round
        /// state and does not call Clear.
        /// </summary>
        public void UseSkillByStory() {
            this._currentAutoSkill = this._angerSkill;
        }

        /// <summary>
        /// Selects the skill to run, marks the round as UseEffect and clears the skill's run state.
        /// A normal skill keeps whatever ConsumeAnger and Auto it already had. A skillType outside
        /// the three handled values leaves the previous skill selected, which is then cleared
        /// again.
        /// </summary>
        public void UseSkill(BattleDef.ESkillType skillType, int anger = 0, bool auto = true) {
            if (skillType == BattleDef.ESkillType.eNormal) {
                this._currentAutoSkill = _normalSkill;
            } else if (skillType == BattleDef.ESkillType.eAnger) {
                // The awake skill replaces the anger skill only while transformed, with rounds
                // left and an awake level above 0. Example: IsUsedShape true, CurrentRound 2,
                // awake level 1 selects the awake skill; CurrentRound 0 falls back to the anger
                // skill.
                if (_shapeChangeSkill != null && _shapeChangeSkill.IsUsedShape && _shapeChangeSkill.CurrentRound > 0 && _awakeSkill != null && _awakeSkill.Level > 0) {
                    this._currentAutoSkill = _awakeSkill;
                } else {
                    this._currentAutoSkill = _angerSkill;
                }
                this._currentAutoSkill.ConsumeAnger = anger;
                this._currentAutoSkill.Auto = auto;
            } else if (skillType == BattleDef.ESkillType.eShapeChange) {
                this._currentAutoSkill = _shapeChangeSkill;
                this._currentAutoSkill.Auto = auto;
                // Marking the shape as used makes CanUseShapeChangeSkill return false and allows
                // the awake branch above on later anger casts.
                _shapeChangeSkill.IsUsedShape = true;
            }
            this._roundState = BattleDef.ERoleRoundState.eRound_UseEffect;
            BattleLog.Debug("UserSkill", this, skillType, anger, _currentAutoSkill.ID);
            _currentAutoSkill.Clear();
        }
        /// <summary>
        /// Requires a prior UseSkill or UseSkillByStory so that _currentAutoSkill is set.
        /// </summary>
        public void Update(BattleScene battleScene) {
            _currentAutoSkill.Update(battleScene, this);
        }

        /// <summary>
        /// Tests exactly zero, which works because DecrHP never lets HP go below zero.
        /// </summary>
        public bool IsDead() {
            return _hp == 0;
        }

        public int GetAnger() {
            return _anger;
        }

        /// <summary>
        /// A buffer whose Id equals excludeBufferId is left out of both sums. Example: base 200,
        /// percent 0.1 and absolute 30 give 200 * 1.1 + 30 = 250.
        /// </summary>
        public int GetPhysicalAttack(string excludeBufferId = null) {
            return (int)(_basePhysicalAttack * (1f + GetAddRatePhysicalAttack(excludeBufferId)) + GetAddValuePhysicalAttack(excludeBufferId));
        }

        /// <summary>
        /// Reads the same Attack buffers as GetPhysicalAttack, so only the base value differs
        /// between the two.
        /// </summary>
        public int GetMagicAttack(string excludeBufferId = null) {
            return (int)(_baseMagicAttack * (1f + GetAddRateMagicAttack(excludeBufferId)) + GetAddValueMagicAttack(excludeBufferId));
        }

        /// <summary>
        /// Defense is floored at 0, so large negative buffers cannot give a negative defense; the
        /// attack getters have no such floor.
        /// </summary>
        public int GetPhysicalDefense(string excludeBufferId = null) {
            int defense = (int)(_basePhysicalDefense * (1f + GetAddRatePhysicalDefense(excludeBufferId)) + GetAddValuePhysicalDefense(excludeBufferId));
            return Math.Max(0, defense);
        }

        public int GetMagicDefense(string excludeBufferId = null) {
            int defense = (int)(_baseMagicDefense * (1f + GetAddRateMagicDefense(excludeBufferId)) + GetAddValueMagicDefense(excludeBufferId));
            return Math.Max(0, defense);
        }

        private float GetAddValuePhysicalAttack(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.Attack, BattleDef.EBufferValueType.Absolute, excludeBufferId);
        }
        private float GetAddRatePhysicalAttack(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.Attack, BattleDef.EBufferValueType.Percent, excludeBufferId);
        }
        private float GetAddValuePhysicalDefense(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.PhysicalDefense, BattleDef.EBufferValueType.Absolute, excludeBufferId);
        }
        private float GetAddRatePhysicalDefense(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.PhysicalDefense, BattleDef.EBufferValueType.Percent, excludeBufferId);
        }

        private float GetAddValueMagicAttack(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.Attack, BattleDef.EBufferValueType.Absolute, excludeBufferId);
        }
        private float GetAddRateMagicAttack(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.Attack, BattleDef.EBufferValueType.Percent, excludeBufferId);
        }
        private float GetAddValueMagicDefense(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.MagicDefense, BattleDef.EBufferValueType.Absolute, excludeBufferId);
        }
        private float GetAddRateMagicDefense(string excludeBufferId = null) {
            return GetBufferAddValue(BattleDef.EBufferAttributeType.MagicDefense, BattleDef.EBufferValueType.Percent, excludeBufferId);
        }

        /// <summary>
        /// Damage is cut to the remaining HP so the DecrHP event reports the HP actually lost.
        /// Example: HP 30 and damage 50 report 30, leave HP at 0 and dispatch Death. A call on a
        /// role already at 0 reports 0 and dispatches Death again.
        /// </summary>
        public void DecrHP(int decrHP, bool isCritical, params object[] objs) {
            BattleLog.Debug("DecrHP1", this, _hp, decrHP);
            if (_hp - decrHP < 0)
            {
                decrHP = _hp;
            }
            BattleLog.Debug("DecrHP2", this, _hp, decrHP);
            _hp = Math.Max(0, _hp - decrHP);
            BattleLog.Debug("DecrHP3", this, _hp, decrHP);
            DispatchEvent(BattleEventDef.ERoleEvent.eRole_DecrHP, this, decrHP, isCritical, objs);

            if (IsDead()) {
                DispatchEvent(BattleEventDef.ERoleEvent.eRole_Death, this);
            }
        }

        /// <summary>
        /// Negative amounts are ignored and HP is capped at the current MaxHP, but the event
        /// carries the requested amount. Example: HP 900, MaxHP 1000 and +300 leave HP at 1000
        /// while the event reports 300.
        /// </summary>
        public void IncrHP(int incrHP) {
            if (incrHP < 0) {
                return;
            }
            BattleLog.Debug("IncrHP1", this, _hp, incrHP);
            this._hp = Math.Min(MaxHP, _hp + incrHP);
            BattleLog.Debug("IncrHP2", this, _hp, incrHP);
            DispatchEvent(BattleEventDef.ERoleEvent.eRole_IncrHP, this, incrHP);
        }

        /// <summary>
        /// Starts Idle; UseSkill sets UseEffect, and other code changes it through RoundState.
        /// </summary>
        private BattleDef.ERoleRoundState _roundState = BattleDef.ERoleRoundState.eRound_Idle;

        /// <summary>
        /// Keeps the mover so UpdateMoveBack can poll it each tick until it reports finished.
        /// </summary>
        public void MoveBack(BattleScene battleScene, MoveToTarget moveBack) {
            this._moveBack = moveBack;
            _moveBack.MoveBack(battleScene, this);
        }

        /// <summary>
        /// Returns true when nothing is pending, so callers can poll it without having started a
        /// move.
        /// </summary>
        public bool UpdateMoveBack(BattleScene battleScene) {
            if (_moveBack != null) {
                bool finished = _moveBack.UpdateMoveBack(battleScene, this);
                if (finished) {
                    _moveBack = null;
                    return true;
                } else {
                    return false;
                }
            } else {
                return true;
            }
        }

        /// <summary>
        /// Returns the anger actually gained after the storage cap. Example: anger 80, store cap
        /// 100 and +50 give anger 100 and return 20, which the event also reports.
        /// </summary>
        public int IncrAnger(int anger, bool isShowNum = false) {
            int tempAnger = _anger;
            this._anger = Math.Min(_maxStoreAnger, anger + _anger);
            anger = _anger - tempAnger;
            BattleLog.Debug(_roleData.RoleName + " IncrAnger:" + _anger);
            DispatchEvent(BattleEventDef.ERoleEvent.eRole_IncrAnger, this, anger, isShowNum);
            return anger;
        }

        /// <summary>
        /// A negative current value stays as it is and 0 is reported. Otherwise anger is floored at
        /// 0 and the actual loss is returned. Example: anger 30 and -50 give 0 and return 30.
        /// </summary>
        public int DecrAnger(int anger, bool isShowNum = false) {
            int tempAnger = _anger;
            if (tempAnger < 0) {
                anger = 0;
            } else {
                this._anger = Math.Max(0, _anger - anger);
                anger = tempAnger - _anger;
            }
            BattleLog.Debug(_roleData.RoleName + " DecrAnger:" + _anger);
            DispatchEvent(BattleEventDef.ERoleEvent.eRole_DecrAnger, this, anger, isShowNum);
            return anger;
        }

        /// <summary>
        /// Needs enough anger, no anger skill already in use, and none of the five listed controls
        /// on the role.
        /// </summary>
        public bool CanUseAngerSkill() {
            return _anger >= _maxAnger 
                && !_isUseAngerSkill 
                && !CheckControl(BattleDef.EControlType.Lethargy)
                && !CheckControl(BattleDef.EControlType.Stun)
                && !CheckControl(BattleDef.EControlType.Silence)
                && !CheckControl(BattleDef.EControlType.WarCry)
                && !CheckControl(BattleDef.EControlType.Charm);
        }

        /// <summary>
        /// Also needs the config open level reached by the user level, the shape not yet used and
        /// no rounds running, so it can succeed only while IsUsedShape is false.
        /// </summary>
        public bool CanUseShapeChangeSkill() {
            return _shapeChangeSkill != null && !_isUseAngerSkill
                && _roleConfig.shapeChangeSkillOpenLevel <= _roleData.UserLevel && !_shapeChangeSkill.IsUsedShape
                && _shapeChangeSkill.CurrentRound == 0
                && !CheckControl(BattleDef.EControlType.Lethargy)
                && !CheckControl(BattleDef.EControlType.Stun)
                && !CheckControl(BattleDef.EControlType.Silence)
                && !CheckControl(BattleDef.EControlType.WarCry)
                && !CheckControl(BattleDef.EControlType.Charm);
        }

        /// <summary>
        /// Sums only AttributeAdditionBuffer entries that match both the attribute and the value
        /// type, and returns 0 when none match. With a null exclude id, buffers whose Id is null
        /// are skipped too.
        /// </summary>
        public float GetBufferAddValue(BattleDef.EBufferAttributeType attributeType, BattleDef.EBufferValueType valueType, string excludeBufferId = null) {
            int len = _bufferList.Count;
            AttributeAdditionBuffer buffer = null;
            float add = 0;
            for (int i = 0; i < len; i++) {
                if (_bufferList[i] is AttributeAdditionBuffer) {
                    buffer = _bufferList[i] as AttributeAdditionBuffer;
                    if (buffer.Id != excludeBufferId && buffer.IsAttributeType(attributeType) && buffer.IsValueType(valueType)) {
                        add += buffer.GetValue();
                    }
                }
            }
            return add;
        }

        public BattleDef.ERoleRoundState RoundState {
            get { return _roundState; }
            set { _roundState = value; }
        }

        public void AddBuffer(Buffer buffer) {
            _bufferList.Add(buffer);
        }
        public bool HasBuffer(string bufferid)
        {
            for (int i = 0; i < _bufferList.Count; i++)
            {
                if (bufferid == _bufferList[i].Id)
                {
                    return true;
                }
            }
            return false;
        }
        public bool HasBufferType(int buffertype)
        {
            for (int i = 0; i < _bufferList.Count; i++)
            {
                if (buffertype == (int)_bufferList[i].BufferType)
                {
                    return true;
                }
            }
            return false;
        }
        public void RoundBuffer(BattleDef.EBufferRoundTimeType roundTimeType) {
            for (int i = 0; i < _bufferList.Count; i++) {
                _bufferList[i].RoundBuffer(roundTimeType);
            }
        }

        public void UseBuffer(BattleScene battleScene, BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker = null) {
            for (int i = 0; i < _bufferList.Count; i++) {
                _bufferList[i].UseBuffer(battleScene, useTimeType, battleSkill, attacker);
            }
        }

        public void RemoveTimeOutBuffer() {
            // Walks backwards so that removing an entry does not shift the ones still to be
            // checked.
            for (int i = _bufferList.Count - 1; i >= 0; i--) {
                if (_bufferList[i].CheckRemove()) {
                    RemoveBuffer(i);
                }
            }
        }

        /// <summary>
        /// Tells whether a new buffer may be added. Controls always may. An existing buffer with
        /// the same Id blocks unless the new one stacks with itself, and one with a different Id
        /// but the same AccumulationId always blocks.
        /// </summary>
        public bool CheckAccumulation(Buffer buffer) {
            if (buffer is Control) {
                return true;
            }
            for (int i = _bufferList.Count - 1; i >= 0; i--) {
                if (_bufferList[i].Id == buffer.Id) {
                    if (!buffer.IsAccumulationSelf) {
                        return false;
                    }
                } else if(_bufferList[i].AccumulationId == buffer.AccumulationId) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only the first shield in list order absorbs damage; any later shields are not consulted
        /// on this hit.
        /// </summary>
        public void ReduceHurt(BattleDef.EHurtType hurtType, ref float hurt) {
            for (int i = 0; i < _bufferList.Count; i++) {
                if (_bufferList[i].BufferType == BattleDef.EBufferType.Shield) {
                    ShieldBuffer shieldBuffer = _bufferList[i] as ShieldBuffer;
                    shieldBuffer.ReduceHurt(hurtType, ref hurt);
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike RemoveTimeOutBuffer, this checks expiry only on shields, for use after damage.
        /// </summary>
        public void RemoveTimeOutShield() {
            for (int i = _bufferList.Count - 1; i >= 0; i--) {
                if (_bufferList[i].BufferType == BattleDef.EBufferType.Shield && _bufferList[i].CheckRemove()) {
                    RemoveBuffer(i);
                }
            }
        }

        /// <summary>
        /// Removes every buffer of the given buff or debuff kind, dispatching a RemoveBuffer event
        /// for each one.
        /// </summary>
        public void RemoveBuffer(BattleDef.EBufferDebufferType type) {
            for (int i = _bufferList.Count - 1; i >= 0; i--) {
                if (_bufferList[i].BufferDebufferType == type) {
                    RemoveBuffer(i);
                }
            }
        }

        /// <summary>
        /// Delegates to each control's own test, which may match more than its ControlType;
        /// RemoveLethargyControl and GetWarCry compare ControlType directly instead.
        /// </summary>
        public bool CheckControl(BattleDef.EControlType controlType) {
            Control control = null;
            for (int i = 0; i < _bufferList.Count; i++) {
                if (_bufferList[i] is Control) {
                    control = _bufferList[i] as Control;
                    if (control.CheckControl(controlType)) {
                        return true;
                    }
                }
            }
            return false;
        }

        public void RemoveLethargyControl() {
            Control control = null;
            for (int i = _bufferList.Count - 1; i >= 0; i--) {
                if (_bufferList[i] is Control) {
                    control = _bufferList[i] as Control;
                    if (control.ControlType == BattleDef.EControlType.Lethargy) {
                        RemoveBuffer(i);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the list without dispatching RemoveBuffer events, unlike every other removal
        /// path.
        /// </summary>
        public void RemoveAllBuffer() {
            _bufferList.Clear();
        }

        /// <summary>
        /// Single removal point that announces the buffer after it leaves the list.
        /// </summary>
        private void RemoveBuffer(int index) {
            Buffer buffer = _bufferList[index];
            _bufferList.RemoveAt(index);
            DispatchEvent(BattleEventDef.ERoleEvent.eRole_RemoveBuffer, buffer);
        }

        /// <summary>
        /// Scans from the end, so with several war cries the most recently added one is returned;
        /// returns null when there is none.
        /// </summary>
        public Control GetWarCry() {
            Control control = null;
            for (int i = _bufferList.Count - 1; i >= 0; i--) {
                if (_bufferList[i] is Control) {
                    control = _bufferList[i] as Control;
                    if (control.ControlType == BattleDef.EControlType.WarCry) {
                        return control;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts down transformation rounds only while the shape is active and rounds remain.
        /// </summary>
        public void ReduceShapeSkillRound() {
            if (_shapeChangeSkill != null && _shapeChangeSkill.IsUsedShape && _shapeChangeSkill.CurrentRound > 0) {
                _shapeChangeSkill.UpdateRound();
            }
        }

        /// <summary>
        /// True when any immune buffer on the role rejects the given buffer.
        /// </summary>
        public bool CheckImmune(Buffer buffer) {
            for (int i = _bufferList.Count - 1; i >= 0; i--) {
                if (_bufferList[i] is ImmuneBuffer && (_bufferList[i] as ImmuneBuffer).CheckImmune(buffer)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes this role's live state back into its role data.
        /// </summary>
        public void UpdateRoleData() {
            _roleData.UpdateData(this);
        }

        public override void Dispose() {
            base.Dispose();
            _roleConfig = null;
        }

        /// <summary>
        /// Summary for logs, including round state, HP against buffed MaxHP, and anger.
        /// </summary>
        public override string ToString() {
            return "[" + base.ToString() + ",id=" + this.Uid + ",name=" + this.RoleName 
                + ",roundState" + _roundState + ",hp=" + HP + ",maxHp=" + MaxHP + ",anger=" + _anger +",maxAnger=" + _maxAnger + "]";
        }
    }
}
