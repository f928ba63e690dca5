/*
 * Tests the BattleData layer, which reads server messages built here as Erl term trees by the
 * Messages and TestData helpers and runs whole battle series. A live BattleScene's recorded
 * commands replay to the same end through StoryBattleData, and commands survive a byte round trip.
 * A mission series keeps its attackers' losses and rates stars, and each mode reads its own
 * message layout. A defence win ends a series, and the tower counts fewer than three stars as a
 * loss. Data goes through Init, InitOrders and Run in that order, as Play does.
 */
using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using Xunit;

namespace BattleSystem.Tests
{
    public class DataTests
    {
        const BattleDef.ECampType Attack = BattleDef.ECampType.eCampType_Attack;
        const BattleDef.ECampType Defense = BattleDef.ECampType.eCampType_Defense;

        public DataTests()
        {
            TestData.LoadTables();
        }

        /// <summary>
        /// Wraps the parts into the single ErlArray that Init reads.
        /// </summary>
        static ErlArray Message(params ErlType[] parts)
        {
            return new ErlArray(parts);
        }

        /// <summary>
        /// Slots in the container can be null, so they are skipped before summing.
        /// </summary>
        static int AttackerHp(BattleData data)
        {
            return data.GetAttackerContainerData().RoleDatas.Where(r => r != null).Sum(r => r.Hp);
        }

        /// <summary>
        /// The same single-scene battle data, made anew each call: a0 can transform, the attackers
        /// have spirit g1.
        /// </summary>
        static StoryBattleData ReplayData(out BattleRoleContainerData attackers, out BattleRoleContainerData defenders)
        {
            // Called twice in the replay test, so the replay starts from data the live run never
            // touched.
            attackers = new BattleRoleContainerData();
            attackers.Test(new[] { TestData.Fighter("a0", Attack, 0, 9000, 0, "1003"), TestData.Fighter("a1", Attack, 1, 6000), TestData.Fighter("a2", Attack, 4, 6000) },
                new[] { new GhostData("g1", 701, 3, 1, 0) });
            defenders = new BattleRoleContainerData();
            defenders.Test(TestData.Team(Defense, 3, 7000), new GhostData[0]);
            MissionBattleSceneData scene = new MissionBattleSceneData();
            scene.Test(BattleDef.EBattleSceneType.None, 15, (BattleDef.EFormationType)1, BattleDef.EFormationDirection.left, 99, defenders);
            StoryBattleData data = new StoryBattleData();
            data.setAttack(attackers);
            data.Test(new BattleSceneData[] { scene });
            return data;
        }

        [Fact]
        public void ReplayFromRecordedCommandsEndsAsRecorded()
        {
            BattleRoleContainerData attackers, defenders;
            ReplayData(out attackers, out defenders);
            // The live scene takes the same values as ReplayData's scene (99, 15, formation 1,
            // facing left), so both fight the same battle.
            BattleScene live = new BattleScene(attackers.RoleDatas, attackers.GhostDatas, defenders.RoleDatas, defenders.GhostDatas,
                BattleDef.EBattleDataType.Mission, BattleDef.EBattleSceneType.None, 0, 0, 99, 15, (BattleDef.EFormationType)1, BattleDef.EFormationDirection.left);
            live.Start();
            BattleRole a0 = live.Attackers[0];
            // Runs frame by frame until the battle is over with a result, issuing commands by
            // state. a1 gets an auto command once in round 3, and the ghost g1 skill is tried in
            // round 2. a0 casts a rage skill whenever its rage is full and a shape change when the
            // attackers' power points reach Max_POWER_POINT.
            while (!live.IsOver || live.Result == BattleDef.ECampType.none)
            {
                live.Update();
                if (live.CurrentRound == 3 && live.GetBattleAutoCmdList().Count == 0)
                {
                    live.AddAutoCmd(live.Attackers[1], true);
                }
                if (live.CurrentRound == 2)
                {
                    live.AddGhostBattleSkill(Attack, "g1", false);
                }
                if (!a0.IsDead() && a0.GetAnger() >= 100)
                {
                    live.AddAngerSkill(a0, false);
                }
                if (!a0.IsDead() && live.AttackerPowerPoint == BattleScene.Max_POWER_POINT)
                {
                    live.AddShapeChangeSkill(a0, false);
                }
            }
            // Each of the four lists got at least one command, so the replay exercises every kind.
            Assert.NotEmpty(live.GetBattleAutoCmdList());
            Assert.NotEmpty(live.GetBattleSkillCmdList());
            Assert.NotEmpty(live.GetGhostSkillCmdList());
            Assert.NotEmpty(live.GetShapeChangeSkillCmdList());

            // Each list goes in its own array for Messages.Orders to pack into bytes.
            ByteBuffer orders = Messages.Orders(new[] { live.GetBattleAutoCmdList() }, new[] { live.GetBattleSkillCmdList() },
                new[] { live.GetGhostSkillCmdList() }, new[] { live.GetShapeChangeSkillCmdList() });
            StoryBattleData replay = ReplayData(out attackers, out defenders);
            replay.InitOrders(orders);
            // The replay gets only fresh data and the bytes, so a matching result, round count,
            // hurt for both camps and attacker HPs means the commands alone rebuilt the battle.
            replay.Run(BattleDef.EBattleDataType.Mission);

            Assert.Equal(live.Result, replay.Result);
            Assert.Equal(live.CurrentRound, replay.AllRound);
            Assert.Equal(live.GetCampHurt(Attack), replay.AllAttackHurt);
            Assert.Equal(live.GetCampHurt(Defense), replay.AllDefenseHurt);
            Assert.Equal(live.AllAttacker.Select(r => r.HP), replay.LastAttackers.Where(r => r != null).Select(r => r.HP));
        }

        [Fact]
        public void CommandsRoundTripThroughBytes()
        {
            // Frame 70000 is above 65535, so a 16-bit frame field would not survive the round
            // trip.
            BattleSkillCmd rage = new BattleSkillCmd("a0", 70000, 3, 150, false, false);
            BattleAutoCmd auto = new BattleAutoCmd("a1", 12, 1, true);
            GhostBattleSkillCmd ghost = new GhostBattleSkillCmd("g1", Defense, false, 300, 2);
            StoryBattleData data = new StoryBattleData();
            data.InitOrders(Messages.Orders(new[] { new List<BattleAutoCmd>(), new List<BattleAutoCmd> { auto } },
                new[] { new List<BattleSkillCmd> { rage } }, new[] { new List<GhostBattleSkillCmd> { ghost } }));
            // After InitOrders alone the rage skill list is expected empty, even though one rage
            // command was passed.
            Assert.Empty(data.GetUseAngerSkillList());

            ByteBuffer buffer = new ByteBuffer();
            // All three are written into one buffer and read back in the same order, each read
            // picking up where the last one stopped.
            rage.BytesWrite(buffer);
            auto.BytesWrite(buffer);
            ghost.BytesWrite(buffer);
            BattleSkillCmd rageRead = new BattleSkillCmd();
            rageRead.BytesRead(buffer);
            BattleAutoCmd autoRead = new BattleAutoCmd();
            autoRead.BytesRead(buffer);
            GhostBattleSkillCmd ghostRead = new GhostBattleSkillCmd();
            ghostRead.BytesRead(buffer);
            Assert.Equal(new object[] { "a0", 70000, 3, 150 }, new object[] { rageRead.Uid, rageRead.Frame, rageRead.Round, rageRead.Anger });
            Assert.Equal(new object[] { "a1", 12, 1, true }, new object[] { autoRead.Uid, autoRead.Frame, autoRead.Round, autoRead.Auto });
            Assert.Equal(new object[] { "g1", 300, 2, Defense }, new object[] { ghostRead.Uid, ghostRead.Frame, ghostRead.Round, ghostRead.CampType });
        }

        [Fact]
        public void MissionSeriesCarriesTheAttackersOnAndRatesStars()
        {
            // Money entries add up, 50 + 25 = 75, and the one prop entry counts as one box.
            ErlArray awards = new ErlArray(new ErlArray(new ErlString("role_money"), new ErlInt(50)), new ErlArray(new ErlString("prop"), new ErlInt(7)),
                new ErlArray(new ErlString("role_money"), new ErlInt(25)));
            // Two scenes: two defenders of 1000 HP, then three of 1000.
            ErlArray scenes = new ErlArray(awards,
                Messages.Scene(Messages.Container(Messages.Roles(2, 2, 1000, 200), false, false), true, 11),
                Messages.Scene(Messages.Container(Messages.Roles(2, 3, 1000, 300), false, false), true, 12));
            MissionBattleData data = new MissionBattleData();
            data.Init(Message(Messages.Container(Messages.Roles(1, 3, 6000, 100), false, true).Concat(new ErlType[] { scenes, Messages.Stars("1", "2", "3", "4") }).ToArray()));
            Assert.Equal(75, data.InitMoneyNums);
            Assert.Equal(1, data.InitBoxNums);
            Assert.Equal(2, data.Length);

            data.InitOrders(Messages.Orders());
            data.Run(BattleDef.EBattleDataType.Mission);
            Assert.Equal(Attack, data.Result);
            Assert.Equal(2, data.BattleIndex);
            // Five deaths are the 2 + 3 defenders, and the 5000 attack hurt is their 5 × 1000 HP.
            Assert.Equal(5, data.EndDeathCount);
            // HP lost in both scenes stays lost.
            Assert.Equal(3 * 6000 - data.AllDefenseHurt, AttackerHp(data));
            Assert.Equal(5000, data.AllAttackHurt);
            // The expected stars follow the rule: 3 with no dead and six rounds or fewer, else 2.
            Assert.Equal(data.GetDeadNum() == 0 && data.AllRound <= 6 ? 3 : 2, data.ResultNum);
        }

        /// <summary>
        /// Three attackers of the given HP in a container message.
        /// </summary>
        static ErlType[] Attackers(int hp = 8000, bool teamName = true)
        {
            return Messages.Container(Messages.Roles(1, 3, hp, 100), teamName, true);
        }

        /// <summary>
        /// One scene per HP value, each with two defenders of that HP. Their ids start at 200 + 10
        /// × index, so the second scene's defenders start at 210.
        /// </summary>
        static ErlArray Scenes(bool appearType, bool teamName, params int[] defenderHps)
        {
            return new ErlArray(defenderHps.Select((hp, i) => (ErlType)Messages.Scene(Messages.Container(Messages.Roles(2, 2, hp, 200 + 10 * i), teamName, teamName), appearType, 20 + i, hp > 5000 ? 2 : 20)).ToArray());
        }

        /// <summary>
        /// Init, then InitOrders except for SilkRoad, then Run.
        /// </summary>
        static void Play(BattleData data, ErlArray message, BattleDef.EBattleDataType type = BattleDef.EBattleDataType.Mission)
        {
            data.Init(message);
            if (type != BattleDef.EBattleDataType.SilkRoad)
            {
                data.InitOrders(Messages.Orders());
            }
            data.Run(type);
        }

        [Fact]
        public void EachModeReadsItsMessageLayout()
        {
            ErlArray teamMessage = Message(Attackers().Concat(new ErlType[] { Scenes(false, true, 1000) }).ToArray());
            // Four modes read the same message. One scene of two 1000 HP defenders gives 2000
            // hurt, and with no star rows ResultNum stays 0.
            foreach (BattleData data in new BattleData[] { new ArenaBattleData(), new DevilBattleData(), new RobTalisBattleData(), new TrialsBattleData() })
            {
                Play(data, teamMessage);
                Assert.Equal(Attack, data.Result);
                Assert.Equal(2000, data.AllAttackHurt);
                Assert.Equal(0, data.ResultNum);
            }

            SilkRoadBattleData silkRoad = new SilkRoadBattleData();
            // Silk road puts a name, 1, [5] and an empty array ahead of the scene entries
            // themselves. With two scenes, hurt is 2 × 2 × 1000 = 4000.
            ErlArray silk = new ErlArray(new ErlType[] { new ErlString("silk"), new ErlInt(1), new ErlArray(new ErlInt(5)), new ErlArray() }.Concat(Scenes(false, true, 1000, 1000).Value).ToArray());
            Play(silkRoad, Message(Attackers().Concat(new ErlType[] { silk }).ToArray()), BattleDef.EBattleDataType.SilkRoad);
            Assert.True(silkRoad.isWin);
            Assert.Single(silkRoad.awardErlArray1.Value);
            Assert.Equal(Attack, silkRoad.Result);
            Assert.Equal(4000, silkRoad.AllAttackHurt);

            MultiBattleDataByWebOnce once = new MultiBattleDataByWebOnce();
            // No team names and appearType true, still one scene of 2 × 1000.
            Play(once, Message(Attackers(8000, false).Concat(new ErlType[] { Scenes(true, false, 1000) }).ToArray()));
            Assert.Equal(Attack, once.Result);
            Assert.Equal(2000, once.AllAttackHurt);

            UnionLevelBattleData union = new UnionLevelBattleData();
            // The second defender has 0 HP of 1000, so it is dead before the battle; the message
            // starts with the string union.
            ErlArray unionScene = Messages.Scene(Messages.Container(new ErlArray(TestData.RoleTerm(2001, 200, 2, 0, 1000, 1000), TestData.RoleTerm(2001, 201, 2, 1, 0, 1000)), false, false), true, 30);
            Play(union, Message(new ErlType[] { new ErlString("union") }.Concat(Attackers(8000, false)).Concat(new ErlType[] { new ErlArray(unionScene) }).ToArray()));
            Assert.Equal(Attack, union.Result);
            // Only the defender that fell in the battle counts, not the one dead on arrival.
            Assert.Equal(1, union.EndDeathCount);
            Assert.Equal(1000, union.AllAttackHurt);
        }

        [Fact]
        public void DefenceWinStopsTheSeries()
        {
            ArenaBattleData data = new ArenaBattleData();
            // The 60000 HP scene stops the attackers, so scene 2 is the last played and its
            // defenders, from 210, are the last ones. The third scene never runs.
            Play(data, Message(Attackers().Concat(new ErlType[] { Scenes(false, true, 1000, 60000, 1000) }).ToArray()));
            Assert.Equal(Defense, data.Result);
            Assert.Equal(2, data.BattleIndex);
            Assert.Equal("210", data.LastDefensers[0].Uid);
        }

        [Fact]
        public void TowerNeedsThreeStarsToWin()
        {
            TowerBattleData clean = new TowerBattleData();
            // A clean win with all three stars counts as an attack win.
            Play(clean, Message(Attackers().Concat(new ErlType[] { Scenes(false, true, 1000), Messages.Stars("1", "2", "3", "4") }).ToArray()));
            Assert.Equal(3, clean.ResultNum);
            Assert.Equal(Attack, clean.Result);

            // One attacker falls: the three-star row "dead 0" fails, two stars are left, and the
            // tower counts it as lost.
            ErlArray attackers = new ErlArray(TestData.RoleTerm(1001, 100, 1, 0, 1, 8000), TestData.RoleTerm(1001, 101, 1, 1, 8000, 8000), TestData.RoleTerm(1001, 102, 1, 2, 8000, 8000));
            TowerBattleData lossy = new TowerBattleData();
            Play(lossy, Message(Messages.Container(attackers, true, true).Concat(new ErlType[] { Scenes(false, true, 1000), Messages.Stars("1", "2", "3", "4") }).ToArray()));
            Assert.Equal(1, lossy.GetDeadNum());
            Assert.Equal(2, lossy.ResultNum);
            Assert.Equal(Defense, lossy.Result);
        }
    }
}
