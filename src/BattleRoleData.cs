/*
 * Holds the stat snapshot of one battle participant: identity, camp, HP, attack, defense and rate
 * stats, anger, board position, skill ids and levels, and perpetual buffers. An instance is filled
 * in one of three ways: the long positional Init, a copy from another instance through UpdateData,
 * or decoding of an ErlArray whose fields must arrive in a fixed order. UpdateData(BattleRole)
 * later writes back only live HP and anger, and SetHp and Relive set HP directly. The New...Skill
 * methods turn the stored ids into skill objects through Config lookups, passing the stored levels
 * along.
 */
using System;
namespace BattleSystem
{
	public class BattleRoleData
	{
		/// <summary>
		/// Extend-property ids matched by value in SetExtendProperties; a pair with this id adds to
		/// _extendsAttackRate, one with the id below adds to _extendsDefenseRate.
		/// </summary>
		public static int EXTEND_ATTACKRATE_ID = -1015;

		public static int EXTEND_DEFENSERATE_ID = -1017;

		private string _sid;

		private string _uid;

		private BattleDef.ECampType _campType;

		private int _maxHP;

		private int _hp;

		private int _physicalAttack;

		private int _magicAttack;

		private int _physicalDefense;

		private int _magicDefense;

		private int _hitRate;

		private int _dodgeRate;

		private int _criticalRate;

		private int _resilienceRate;

		private int[] _storySkillIds;

		private int[] _storySkillLevels;

		private int[] _storySkillAwakeLevels;

		private int _normalSkillId;

		private int _normalSkillLevel;

		private int _angerSkillId;

		private int _angerSkillLevel;

		private int _awakeSkillId;

		private int _awakeSkillLevel;

		private int _anger;

		private int _maxAnger;

		private int _maxStoreAnger;

		private string _name;

		/// <summary>
		/// Current slot, which callers may change through the setter, while _initPostionIndex keeps
		/// the starting slot.
		/// </summary>
		private int _postionIndex;

		private int _initPostionIndex;

		private int _boxNums;

		private int _moneyNums;

		/// <summary>
		/// Accumulated fraction built from values in ten-thousandths, so a value of 1500 adds 0.15.
		/// Only the ErlArray path adds to it, and neither Init overload nor the copying UpdateData
		/// resets it.
		/// </summary>
		private float _extendsAttackRate;

		private float _extendsDefenseRate;

		private int _userLevel;

		/// <summary>
		/// Starts as an empty array after positional Init. After ErlArray decoding it may hold null
		/// entries for buffer ids with no config.
		/// </summary>
		private BufferConfig[] _perpetualBuffers;

		private bool _useDefaultScale;

		public bool UseDefaultScale
		{
			get
			{
				return this._useDefaultScale;
			}
		}

		public BufferConfig[] PerpetualBuffers
		{
			get
			{
				return this._perpetualBuffers;
			}
		}

		public string Sid
		{
			get
			{
				return this._sid;
			}
		}

		public string Uid
		{
			get
			{
				return this._uid;
			}
			set
			{
				this._uid = value;
			}
		}

		public int ResilienceRate
		{
			get
			{
				return this._resilienceRate;
			}
		}

		public int CriticalRate
		{
			get
			{
				return this._criticalRate;
			}
		}

		public int DodgeRate
		{
			get
			{
				return this._dodgeRate;
			}
		}

		public int HitRate
		{
			get
			{
				return this._hitRate;
			}
		}

		public int MagicDefense
		{
			get
			{
				return this._magicDefense;
			}
		}

		public int PhysicalDefense
		{
			get
			{
				return this._physicalDefense;
			}
		}

		public int PhysicalAttack
		{
			get
			{
				return this._physicalAttack;
			}
		}

		public int MagicAttack
		{
			get
			{
				return this._magicAttack;
			}
		}

		public int MaxHP
		{
			get
			{
				return this._maxHP;
			}
		}

		public int Hp
		{
			get
			{
				return this._hp;
			}
		}

		public BattleDef.ECampType CampType
		{
			get
			{
				return this._campType;
			}
		}

		public int MaxAnger
		{
			get
			{
				return this._maxAnger;
			}
		}

		public int MaxStoreAnger
		{
			get
			{
				return this._maxStoreAnger;
			}
		}

		public int Anger
		{
			get
			{
				return this._anger;
			}
		}

		public int PostionIndex
		{
			get
			{
				return this._postionIndex;
			}
			set
			{
				this._postionIndex = value;
			}
		}

		public int InitPostionIndex
		{
			get
			{
				return this._initPostionIndex;
			}
		}

		public int BoxNums
		{
			get
			{
				return this._boxNums;
			}
			set
			{
				this._boxNums = value;
			}
		}

		public int MoneyNums
		{
			get
			{
				return this._moneyNums;
			}
			set
			{
				this._moneyNums = value;
			}
		}

		public string RoleName
		{
			get
			{
				return this._name;
			}
		}

		public int AwakeSkillLevel
		{
			get
			{
				return this._awakeSkillLevel;
			}
		}

		public float ExtendAttackRate
		{
			get
			{
				return this._extendsAttackRate;
			}
		}

		public float ExtendDefenseRate
		{
			get
			{
				return this._extendsDefenseRate;
			}
		}

		public int UserLevel
		{
			get
			{
				return this._userLevel;
			}
			set
			{
				this._userLevel = value;
			}
		}

		/// <summary>
		/// True at zero or negative HP, so SetHp() with its default argument marks the role dead.
		/// </summary>
		public bool IsDead
		{
			get
			{
				return this._hp <= 0;
			}
		}

		/// <summary>
		/// Positional setup. It does not set _name, _boxNums, _moneyNums, _userLevel or the extend
		/// rates. rolePosition is stored as given for both current and initial slot, with none of
		/// the minus-one shift the ErlArray path applies. The story arrays are kept by reference
		/// and may be null.
		/// </summary>
		public void Init(string sid, string uid, BattleDef.ECampType campType, int maxHP, int hp, int physicalAttack, int magicAttack, int physicalDefense, int magicDefense, int hitRate, int dodgeRate, int criticalRate, int resilienceRate, int normalSkillId, int normalSkillLevel, int angerSkillId, int angerSkillLevel, int awakeSkillId, int awakeSkillLevel, int anger, int maxAnger, int maxStoreAnger, int rolePosition = 0, int[] storySkills = null, int[] storyLevels = null, int[] storyAwakeLevels = null, bool useDefaultScale = false)
		{
			this._sid = sid;
			this._uid = uid;
			this._maxHP = maxHP;
			this._hp = hp;
			this._physicalAttack = physicalAttack;
			this._magicAttack = magicAttack;
			this._physicalDefense = physicalDefense;
			this._magicDefense = magicDefense;
			this._hitRate = hitRate;
			this._dodgeRate = dodgeRate;
			this._criticalRate = criticalRate;
			this._resilienceRate = resilienceRate;
			this._normalSkillId = normalSkillId;
			this._normalSkillLevel = normalSkillLevel;
			this._angerSkillId = angerSkillId;
			this._angerSkillLevel = angerSkillLevel;
			this._awakeSkillId = awakeSkillId;
			this._awakeSkillLevel = awakeSkillLevel;
			this._campType = campType;
			this._anger = anger;
			this._maxAnger = maxAnger;
			this._maxStoreAnger = maxStoreAnger;
			this._postionIndex = rolePosition;
			this._initPostionIndex = rolePosition;
			this._storySkillIds = storySkills;
			this._storySkillLevels = storyLevels;
			this._storySkillAwakeLevels = storyAwakeLevels;
			// Resets to an empty array, so PerpetualBuffers yields no buffers rather than null or
			// a previous list.
			this._perpetualBuffers = new BufferConfig[0];
			this._useDefaultScale = useDefaultScale;
		}

		/// <summary>
		/// Copies only live HP and anger from a running role; every other stat keeps its stored
		/// value.
		/// </summary>
		public void UpdateData(BattleRole role)
		{
			this._hp = role.HP;
			this._anger = role.GetAnger();
		}

		/// <summary>
		/// Copies every field except _name, the extend rates, box and money counts and user level.
		/// The array fields are shared by reference with the source, not duplicated.
		/// </summary>
		public void UpdateData(BattleRoleData roleData)
		{
			this._sid = roleData._sid;
			this._uid = roleData._uid;
			this._maxHP = roleData._maxHP;
			this._hp = roleData._hp;
			this._physicalAttack = roleData._physicalAttack;
			this._magicAttack = roleData._magicAttack;
			this._physicalDefense = roleData._physicalDefense;
			this._magicDefense = roleData._magicDefense;
			this._hitRate = roleData._hitRate;
			this._dodgeRate = roleData._dodgeRate;
			this._criticalRate = roleData._criticalRate;
			this._resilienceRate = roleData._resilienceRate;
			this._normalSkillId = roleData._normalSkillId;
			this._normalSkillLevel = roleData._normalSkillLevel;
			this._angerSkillId = roleData._angerSkillId;
			this._angerSkillLevel = roleData._angerSkillLevel;
			this._awakeSkillId = roleData._awakeSkillId;
			this._awakeSkillLevel = roleData._awakeSkillLevel;
			this._campType = roleData._campType;
			this._anger = roleData._anger;
			this._maxAnger = roleData._maxAnger;
			this._maxStoreAnger = roleData._maxStoreAnger;
			this._postionIndex = roleData._postionIndex;
			// The initial slot is taken from the source's current slot, so a copy made after a
			// move treats the new slot as its start.
			this._initPostionIndex = roleData._postionIndex;
			this._storySkillIds = roleData._storySkillIds;
			this._storySkillLevels = roleData._storySkillLevels;
			this._storySkillAwakeLevels = roleData._storySkillAwakeLevels;
			this._perpetualBuffers = roleData._perpetualBuffers;
			this._useDefaultScale = roleData._useDefaultScale;
		}

		/// <summary>
		/// Decodes a server tuple. Element 0 is skipped and the rest is read strictly in order.
		/// Each read uses an as cast, so an element of the wrong type comes out null and then fails
		/// on .Value. The last three elements are nested arrays for buffers, extend properties and
		/// skills. Story skill fields are not touched on this path.
		/// </summary>
		public void Init(ErlArray array)
		{
			int index = 1;
			this._sid = (array.Value[index++] as ErlInt).Value.ToString();
			this._uid = (array.Value[index++] as ErlLong).Value.ToString();
			this._name = array.Value[index++].getValueString();
			this._campType = (BattleDef.ECampType)(array.Value[index++] as ErlInt).Value;
			// Positions arrive 1-based and are stored 0-based, so a wire value of 3 becomes slot
			// 2. The same shift applies to the initial slot on the next line.
			this._postionIndex = (array.Value[index++] as ErlInt).Value - 1;
			this._initPostionIndex = (array.Value[index++] as ErlInt).Value - 1;
			this._maxHP = (array.Value[index++] as ErlInt).Value;
			this._hp = (array.Value[index++] as ErlInt).Value;
			this._physicalAttack = (array.Value[index++] as ErlInt).Value;
			this._magicAttack = (array.Value[index++] as ErlInt).Value;
			this._physicalDefense = (array.Value[index++] as ErlInt).Value;
			this._magicDefense = (array.Value[index++] as ErlInt).Value;
			this._hitRate = (array.Value[index++] as ErlInt).Value;
			this._dodgeRate = (array.Value[index++] as ErlInt).Value;
			this._criticalRate = (array.Value[index++] as ErlInt).Value;
			this._resilienceRate = (array.Value[index++] as ErlInt).Value;
			this._anger = (array.Value[index++] as ErlInt).Value;
			this._maxAnger = (array.Value[index++] as ErlInt).Value;
			this._maxStoreAnger = (array.Value[index++] as ErlInt).Value;
			this.InitPerpetualBuffer(array.Value[index++] as ErlArray);
			this.InitExtendProperties(array.Value[index++] as ErlArray);
			this.InitSkill(array.Value[index++] as ErlArray);
		}

		/// <summary>
		/// Allocates one slot per buffer id, so the result always has the input's length. An id
		/// without a config is logged and leaves a null in its slot, which consumers of
		/// PerpetualBuffers must allow for.
		/// </summary>
		private void InitPerpetualBuffer(ErlArray array)
		{
			this._perpetualBuffers = new BufferConfig[array.Value.Length];
			BufferConfig bufferConfig = null;
			for (int i = 0; i < array.Value.Length; i++)
			{
				bufferConfig = BufferConfig.GetBufferConfig(array.Value[i].getValueString());
				this._perpetualBuffers[i] = bufferConfig;
				if (bufferConfig == null)
				{
					BattleLog.Warning(new object[]
					{
						"bufferconfig is null ,bufferid = " + array.Value[i].getValueString()
					});
				}
			}
		}

		/// <summary>
		/// Each entry is an [id, value] pair of ints. Pairs whose id matches neither extend
		/// constant are ignored.
		/// </summary>
		private void InitExtendProperties(ErlArray array)
		{
			ErlArray erlArray = null;
			for (int i = 0; i < array.Value.Length; i++)
			{
				erlArray = (array.Value[i] as ErlArray);
				this.SetExtendProperties((erlArray.Value[0] as ErlInt).Value, (erlArray.Value[1] as ErlInt).Value);
			}
		}

		/// <summary>
		/// Stores the value as given, with no clamp to MaxHP or to zero.
		/// </summary>
		public void SetHp(int setHp = 0)
		{
			this._hp = setHp;
		}

		/// <summary>
		/// Restores HP to the stored maximum; anger and the other stats are left unchanged.
		/// </summary>
		public void Relive()
		{
			this._hp = this._maxHP;
		}

		/// <summary>
		/// Values are in ten-thousandths and accumulate: two attack entries of 2500 and 500 give
		/// 0.25 + 0.05 = 0.3. The return after the attack branch means an id is matched by at most
		/// one branch.
		/// </summary>
		private void SetExtendProperties(int id, int value)
		{
			if (id == BattleRoleData.EXTEND_ATTACKRATE_ID)
			{
				this._extendsAttackRate += value / 10000f;
				return;
			}
			if (id == BattleRoleData.EXTEND_DEFENSERATE_ID)
			{
				this._extendsDefenseRate += value / 10000f;
			}
		}

		/// <summary>
		/// Expects three [skillId, level] pairs in fixed order: normal, anger, then awake.
		/// </summary>
		private void InitSkill(ErlArray array)
		{
			ErlArray erlArray = array.Value[0] as ErlArray;
			this._normalSkillId = (erlArray.Value[0] as ErlInt).Value;
			this._normalSkillLevel = (erlArray.Value[1] as ErlInt).Value;
			erlArray = (array.Value[1] as ErlArray);
			this._angerSkillId = (erlArray.Value[0] as ErlInt).Value;
			this._angerSkillLevel = (erlArray.Value[1] as ErlInt).Value;
			erlArray = (array.Value[2] as ErlArray);
			this._awakeSkillId = (erlArray.Value[0] as ErlInt).Value;
			this._awakeSkillLevel = (erlArray.Value[1] as ErlInt).Value;
		}

		/// <summary>
		/// Looks up the config by the id's string form. The arguments are this skill's own level,
		/// then the anger and awake levels, matching the order used by the other factories.
		/// </summary>
		public BattleSkill NewNormalSkill()
		{
			BattleSkillConfig battleSkillConfig = Config.get<BattleSkillConfig>(this._normalSkillId.ToString());
			if (battleSkillConfig == null)
			{
				BattleLog.Warning(new object[]
				{
					"skill",
					this._normalSkillId,
					"is null"
				});
			}
			return battleSkillConfig.NewBattleSkill(this._normalSkillLevel, this._angerSkillLevel, this._awakeSkillLevel);
		}

		public BattleSkill NewAngerSkill()
		{
			// For the anger skill its own level is also the anger level, so _angerSkillLevel is
			// passed twice.
			BattleSkillConfig battleSkillConfig = Config.get<BattleSkillConfig>(this._angerSkillId.ToString());
			if (battleSkillConfig == null)
			{
				BattleLog.Warning(new object[]
				{
					"skill",
					this._angerSkillId,
					"is null"
				});
			}
			return battleSkillConfig.NewBattleSkill(this._angerSkillLevel, this._angerSkillLevel, this._awakeSkillLevel);
		}

		/// <summary>
		/// An awake id of 0 means the role has no awake skill, and null is returned without any
		/// Config lookup.
		/// </summary>
		public BattleSkill NewAwakeSkill()
		{
			BattleSkill result = null;
			if (this._awakeSkillId != 0)
			{
				BattleSkillConfig battleSkillConfig = Config.get<BattleSkillConfig>(this._awakeSkillId.ToString());
				if (battleSkillConfig == null)
				{
					BattleLog.Warning(new object[]
					{
						"skill",
						this._awakeSkillId,
						"is null"
					});
				}
				result = battleSkillConfig.NewBattleSkill(this._awakeSkillLevel, this._angerSkillLevel, this._awakeSkillLevel);
			}
			return result;
		}

		/// <summary>
		/// Returns null when no story ids were given. Otherwise it builds one skill per id,
		/// indexing the level and awake-level arrays by the same position, so those arrays must be
		/// at least as long as the id array. The story level fills both of the first two arguments.
		/// </summary>
		public BattleSkill[] NewStorySkills()
		{
			BattleSkillConfig battleSkillConfig = null;
			if (this._storySkillIds == null)
			{
				return null;
			}
			BattleSkill[] array = new BattleSkill[this._storySkillIds.Length];
			for (int i = 0; i < this._storySkillIds.Length; i++)
			{
				battleSkillConfig = Config.get<BattleSkillConfig>(this._storySkillIds[i].ToString());
				if (battleSkillConfig == null)
				{
					BattleLog.Warning(new object[]
					{
						"skill",
						this._storySkillIds[i],
						"is null"
					});
				}
				array[i] = battleSkillConfig.NewBattleSkill(this._storySkillLevels[i], this._storySkillLevels[i], this._storySkillAwakeLevels[i]);
			}
			return array;
		}

		/// <summary>
		/// A null, empty or "0" id yields null. The created skill is cast with as, so a config that
		/// produces some other skill type also returns null. The awake level is passed as the first
		/// argument.
		/// </summary>
		public ShapeChangeSkill NewShapeChangeSkill(string id)
		{
			if (!string.IsNullOrEmpty(id) && id != "0")
			{
				ShapeChangeSkillConfig shapeChangeSkillConfig = Config.get<ShapeChangeSkillConfig>(id);
				if (shapeChangeSkillConfig == null)
				{
					BattleLog.Warning(new object[]
					{
						"shapeChangeSkill",
						id,
						"is null"
					});
				}
				return shapeChangeSkillConfig.NewBattleSkill(this._awakeSkillLevel, this._angerSkillLevel, this._awakeSkillLevel) as ShapeChangeSkill;
			}
			return null;
		}

		/// <summary>
		/// The result looks like
		/// "[BattleSystem.BattleRoleData,id=&lt;uid&gt;,name=&lt;name&gt;,hp=&lt;hp&gt;,maxHp=&lt;maxHp&gt;]",
		/// since base.ToString gives the type's full name unless a base class overrides it.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new object[]
			{
				"[",
				base.ToString(),
				",id=",
				this._uid,
				",name=",
				this.RoleName,
				",hp=",
				this.Hp,
				",maxHp=",
				this.MaxHP,
				"]"
			});
		}
	}
}
