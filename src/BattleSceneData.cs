/*
 * Abstract holder for the settings of one battle scene. Each subclass fills the protected fields
 * in its Init override by reading a server ErlArray in its own slot order, and the read-only
 * properties expose those fields to the rest of the battle. Test assigns every field directly,
 * including the appear type, so a scene can be built without an array.
 */
using System;
using FLib;

namespace BattleSystem
{
    public abstract class BattleSceneData
    {
        protected BattleDef.EBattleSceneType _type;

        protected int _maxRound;

        protected BattleDef.EFormationType _formationType;

        protected BattleDef.EFormationDirection _formationDirection;

        /// <summary>
        /// Only the mission and multi subclasses read this from their arrays; the other subclasses
        /// leave it at the enum's default value.
        /// </summary>
        protected BattleDef.EMissionAppearType _missionAppearType;

        protected int _seed;

        protected BattleRoleContainerData _roleContainerData;

       

        /// <summary>
        /// Implementations read the header with a running index and then pass that index by ref to
        /// a role container, so the container starts reading where the header ends.
        /// </summary>
        public abstract void Init(ErlArray array);

        public BattleDef.EBattleSceneType Type
        {
            get { return _type; }
        }

        public int MaxRound
        {
            get { return _maxRound; }
        }

        public BattleDef.EFormationType FormationType
        {
            get {
                return _formationType;
            }
        }

        public BattleDef.EFormationDirection FormationDirection
        {
            get
            {
                return _formationDirection;
            }
        }

        public BattleDef.EMissionAppearType MissionAppearType
        {
            get
            {
                return _missionAppearType;
            }
        }

        public int Seed
        {
            get
            {
                return _seed;
            }
        }

        public BattleRoleContainerData RoleContainerData { get { return _roleContainerData; } }

        

        /// <summary>
        /// Overwrites every field, so calling it after Init replaces what Init read; appearType is
        /// Defalut when omitted.
        /// </summary>
        public void Test(BattleDef.EBattleSceneType type,int maxRound,
                                    BattleDef.EFormationType formationType, 
                                    BattleDef.EFormationDirection formationDirection,
                                    int seed,
                                    BattleRoleContainerData roleContainerData,
                                    BattleDef.EMissionAppearType appearType = BattleDef.EMissionAppearType.Defalut)
        {
            _type = type;
            _maxRound = maxRound;
            _formationType = formationType;
            _formationDirection = formationDirection;
            _seed = seed;
            _roleContainerData = roleContainerData;
            _missionAppearType = appearType;
        }

        
    }
}
