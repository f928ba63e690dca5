/*
 * Drives multiplayer boss battles from server-shaped input and checks the results. MultiBattleData
 * is built from team and boss terms through the Init, InitBattleDataByMulti, InitByWeb and
 * InitBattleDataByOnce paths, and is then run against recorded turns. MultiBattleScene is also
 * stepped directly, and the Synchro queue and SynchroPlayerData serialization are tested alone.
 * The Team, Boss, Player, Rage and Turn helpers produce the nested ErlArray terms and turn records
 * these readers take. Turn writes each player with BytesWrite, so replaying a turn also exercises
 * the matching reader.
 */
using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using Xunit;

namespace BattleSystem.Tests
{
    public class MultiTests
    {
        public MultiTests()
        {
            // xUnit makes a new instance for each test, and LoadTables calls RemoveConfig before
            // reloading. Each test therefore starts from the folder tables, not from tables
            // another test changed through InitSystemWeb.
            TestData.LoadTables();
        }

        /// <summary>
        /// A team as MultiSelfContainerData reads it: nickname, server index (from 1), team id,
        /// user level, fight score, two roles (uids serverIndex*10 + slot) and its spirits.
        /// </summary>
        static ErlArray Team(int serverIndex, int anger, params string[] ghosts)
        {
            // Only slot 0 gets the anger value. Team(1, 100) gives role 10 with 100 anger and role
            // 11 with none, which is why Rage("10") in the turns below names team 1's first role.
            return new ErlArray(new ErlString("player" + serverIndex), new ErlInt(serverIndex), new ErlString("team" + serverIndex),
                new ErlInt(10), new ErlInt(1000),
                new ErlArray(TestData.RoleTerm(1001, serverIndex * 10, 1, 0, 6000, 6000, anger), TestData.RoleTerm(1001, serverIndex * 10 + 1, 1, 1, 6000, 6000)),
                Messages.Ghosts(ghosts));
        }

        /// <summary>
        /// The boss scene; the multi layout adds the container's server index and team id.
        /// </summary>
        static ErlArray Boss(bool multi, int hp = 9000)
        {
            // The boss container holds user level 10, fight score 5000 and one role, uid 900, at
            // hp out of a 9000 maximum.
            ErlType[] container = { new ErlInt(10), new ErlInt(5000), new ErlArray(TestData.RoleTerm(2001, 900, 2, 0, hp, 9000)) };
            if (multi)
            {
                // For the multi layout, server index 2 and team id "boss" go in front of the same
                // three fields.
                container = new ErlType[] { new ErlInt(2), new ErlString("boss") }.Concat(container).ToArray();
            }
            // The head holds scene type Boss, max round 3, formation 1, direction 1, appear type 0
            // and seed 77, followed by the container fields.
            return new ErlArray(new ErlType[] { new ErlInt((int)BattleDef.EBattleSceneType.Boss), new ErlInt(3), new ErlInt(1), new ErlInt(1), new ErlInt(0), new ErlInt(77) }.Concat(container).ToArray());
        }

        /// <summary>
        /// The roles come after two optional parameters, so any caller that passes roles must also
        /// give the ghost uid and deposit by position.
        /// </summary>
        static SynchroPlayerData Player(string uid, string ghost = "", SynchroPlayerData.eDeposit deposit = SynchroPlayerData.eDeposit.None, params SynchroRoleData[] roles)
        {
            return new SynchroPlayerData { Uid = uid, UseGhostUid = ghost, Deposit = deposit, RoleDatas = roles.ToList() };
        }

        static SynchroRoleData Rage(string uid)
        {
            return new SynchroRoleData { Uid = uid, SkillType = SynchroRoleData.eSkillType.AngerSkill };
        }

        /// <summary>
        /// One server turn: its time, then per player an entry whose second element holds the
        /// player's bytes.
        /// </summary>
        static ErlArray Turn(int time, params SynchroPlayerData[] players)
        {
            // The time comes first, then one [uid, bytes] pair per player. With no players, as in
            // Turn(400), the result is a turn that carries only a time.
            return new ErlArray(new ErlInt(time), new ErlArray(players.Select(p =>
            {
                ByteBuffer bytes = new ByteBuffer();
                p.BytesWrite(bytes);
                return (ErlType)new ErlArray(new ErlString(p.Uid), new ErlByteArray(bytes));
            }).ToArray()));
        }

        [Fact]
        public void ThreeTeamsFightTheBossThroughServerTurns()
        {
            MultiBattleData data = new MultiBattleData();
            // The teams are listed out of server-index order (3, 1, 2), and the boss uses the
            // multi layout with server index and team id.
            data.Init(new ErlArray(new ErlArray(Team(3, 0), Team(1, 100, "g1"), Team(2, 100)), new ErlArray(Boss(true))));
            // Selecting "team1" decides which container GetAttackerContainerData returns, as the
            // next assert checks.
            data.GetTeamIndex("team1");
            Assert.Equal("team1", data.GetAttackerContainerData().TeamID);
            // The second team slot is the string "none", and this boss term has no multi fields
            // and sits inside one more array.
            data.InitBattleDataByMulti(new ErlArray(new ErlArray(Team(1, 100, "g1"), new ErlString("none"), Team(3, 0)), new ErlArray(new ErlArray(Boss(false)))));
            Assert.NotNull(data.GetCurrentBattleData());

            List<ErlType> turns = new List<ErlType>
            {
                Turn(1, Player("p1", "", SynchroPlayerData.eDeposit.None, Rage("10")), Player("p2", "", SynchroPlayerData.eDeposit.Deposit, Rage("20"))),
            };
            // Spirit requests until one lands in round 2; the early ones are refused.
            for (int time = 20; time <= 200; time += 20)
            {
                // Ten requests, at times 20, 40, up to 200, all for spirit g1 of team 1.
                turns.Add(Turn(time, Player("p1", "g1")));
            }
            // An empty turn at 400 is the last recorded time in the sequence.
            turns.Add(Turn(400));
            data.InitSynchroData(new ErlArray(turns.ToArray()));
            data.Run(BattleDef.EBattleDataType.MultiPVEMulti);

            Assert.Equal(BattleDef.ECampType.eCampType_Attack, data.Result);
            // The boss starts at its full 9000 HP and the attackers win, so the total attack
            // damage equals exactly 9000.
            Assert.Equal(9000, data.AllAttackHurt);
            Assert.True(data.AllDefenseHurt > 0);
            // There is one boss scene, so Single finds exactly one list of rage-skill uses.
            List<string> rage = data.GetUseAngerSkillList().Single().Select(c => c.Uid).ToList();
            Assert.Contains("10", rage);
            Assert.DoesNotContain("20", rage);
            // The Skill on team 1's spirit g1 is set, which shows that one of the
            // refused-then-retried requests was taken.
            Assert.NotNull(data.GetAllAttackerContainerData()[0].GhostDatas[0].Skill);

            // With two attack teams, each bench boss role in turn takes the fallen boss role's slot in the boss team.
            BattleRoleData[] boss = { TestData.Fighter("900", BattleDef.ECampType.eCampType_Defense, 0, 200, sid: "2001"), TestData.Fighter("901", BattleDef.ECampType.eCampType_Defense, 1, 1000, sid: "2001"),
                TestData.Fighter("906", BattleDef.ECampType.eCampType_Defense, 6, 1000, sid: "2001"), TestData.Fighter("907", BattleDef.ECampType.eCampType_Defense, 6, 1000, sid: "2001") };
            MultiBattleScene scene = new MultiBattleScene();
            // The attack teams fill indexes 0 and 2 and index 1 is null; the boss roles are at
            // index 1 of the defender list. Roles 900 (200 HP) and 901 fight, while 906 and 907
            // sit on the bench at position 6.
            scene.InitMultiBattle(new List<BattleRoleData[]> { new[] { TestData.Fighter("10", BattleDef.ECampType.eCampType_Attack, 0, 20000) }, null, new[] { TestData.Fighter("30", BattleDef.ECampType.eCampType_Attack, 0, 20000) } },
                new List<GhostData[]> { null, null, null }, new List<BattleRoleData[]> { null, boss, null }, new List<GhostData[]> { null, null, null },
                BattleDef.EBattleDataType.MultiPVEMulti, BattleDef.EBattleSceneType.Boss, 0, 0, 3, 10, (BattleDef.EFormationType)1, BattleDef.EFormationDirection.left, false, 0);
            // The only queued action is an empty SynchroData at 100000, so no player requests are
            // replayed in this fight.
            scene.AddAction(new SynchroData(100000));
            scene.Start();
            // The boss team array is taken before the run so the asserts can tell whether bench
            // roles were written into this same array.
            BattleRole[] bossTeam = scene.GetEnemyRoleDatas(scene.GetBattleRole("10"));
            TestData.Run(scene);
            Assert.Equal(BattleDef.ECampType.eCampType_Attack, scene.Result);
            // Slot 0 ends up holding 907: 900 falls and 906 takes the slot, then 906 falls and 907
            // takes it.
            Assert.Equal("907", bossTeam[0].Uid);
            // Assert.Same shows that the replacements go into the original array in place and do
            // not create a new one.
            Assert.Same(bossTeam, scene.GetBattleRoles(BattleDef.ECampType.eCampType_Defense));
            Assert.Same(scene.MultiAttackers[0], scene.GetBattleRoles(BattleDef.ECampType.eCampType_Attack));
        }

        [Fact]
        public void WebAndOnceMessagesSetTheFight()
        {
            MultiBattleData web = new MultiBattleData();
            // The web path receives Team 1, the "none" slot and Team 3, against a boss entered at
            // 3000 of its 9000 HP.
            web.InitByWeb(new ErlArray(new ErlArray(Team(1, 0), new ErlString("none"), Team(3, 0)), new ErlArray(new ErlArray(Boss(false, 3000)))));
            Assert.Equal(BattleDef.EBattleSceneType.Boss, web.GetCurrentBattleData().Type);
            // The "none" entry gives a null container at index 1.
            Assert.Null(web.GetAllAttackerContainerData()[1]);
            web.InitSynchroData(new ErlArray(Turn(400)));
            web.Run(BattleDef.EBattleDataType.MultiPVEMulti);
            Assert.Equal(BattleDef.ECampType.eCampType_Attack, web.Result);
            // The total damage is 3000, the boss's remaining HP, and not its 9000 maximum.
            Assert.Equal(3000, web.AllAttackHurt);

            MultiBattleData once = new MultiBattleData();
            once.Init(new ErlArray(new ErlArray(Team(1, 0), Team(2, 0)), new ErlArray(Boss(true))));
            // Init alone leaves no current battle data; this path needs the per-team message that
            // follows.
            Assert.Null(once.GetCurrentBattleData());
            once.GetTeamIndex("team2");
            // The own-team term holds level 10, score 1000, one role (uid 20 at 2500 of 6000 HP),
            // no spirits, and then the boss scene at 4000 HP.
            ErlArray mine = new ErlArray(new ErlInt(10), new ErlInt(1000), new ErlArray(TestData.RoleTerm(1001, 20, 1, 0, 2500, 6000)), Messages.Ghosts(),
                new ErlArray(Boss(false, 4000)));
            once.InitBattleDataByOnce(new ErlArray(mine));
            // Both HP values come from this message and not from the Init terms: the role goes
            // 6000 to 2500 and the boss 9000 to 4000.
            Assert.Equal(2500, once.GetAttackerContainerData().RoleDatas[0].Hp);
            Assert.Equal(4000, once.GetCurrentBattleData().RoleContainerData.RoleDatas[0].Hp);
        }

        [Fact]
        public void ClientRageRequestIsSentAndTheServerEchoCasts()
        {
            BattleRoleData[] team = { TestData.Fighter("10", BattleDef.ECampType.eCampType_Attack, 0, anger: 100) };
            BattleRoleData[] boss = { TestData.Fighter("900", BattleDef.ECampType.eCampType_Defense, 0, 50000, sid: "2001") };
            MultiBattleScene scene = new MultiBattleScene();
            scene.InitMultiBattle(new List<BattleRoleData[]> { team, null, null }, new List<GhostData[]> { null, null, null },
                new List<BattleRoleData[]> { null, boss, null }, new List<GhostData[]> { null, null, null },
                BattleDef.EBattleDataType.MultiPVEMulti, BattleDef.EBattleSceneType.Boss, 0, 0, 3, 3, (BattleDef.EFormationType)1, BattleDef.EFormationDirection.left, false, 0);
            List<SynchroPlayerData> sent = new List<SynchroPlayerData>();
            // Every outgoing client request event is captured so the test can send it back to the
            // scene as the server's echo.
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_SynchroClientToServer, args => sent.Add((SynchroPlayerData)args[0]));
            // The echo action at time 3 starts empty and is filled after the request is made; the
            // action at 5000 follows it.
            SynchroData echo = new SynchroData(3);
            SynchroData end = new SynchroData(5000);
            scene.AddAction(echo);
            scene.AddAction(end);
            scene.Start();
            BattleRole role = scene.GetBattleRole("10");

            // In this mode the local call does not cast: it returns false and sends a request. The
            // second call sends nothing more (sent.Single), and anger stays at 100 until the echo
            // arrives.
            Assert.False(scene.AddAngerSkill(role, false));
            Assert.False(scene.AddAngerSkill(role, false));
            Assert.Equal("10", sent.Single().RoleDatas.Single().Uid);
            Assert.Equal(100, role.GetAnger());

            // Putting the sent data into the time-3 action lets the next Update replay it, which
            // spends the anger and records the skill command.
            echo.PlayerDatas.Add(sent[0]);
            scene.Update();
            Assert.Equal(0, role.GetAnger());
            Assert.Equal("10", scene.GetBattleSkillCmdList().Single().Uid);
        }

        [Fact]
        public void SynchroReplaysOneTurnPerFrameAndCatchesUp()
        {
            List<string> calls = new List<string>();
            // Each callback logs the uid it gets, so the order of calls can be compared exactly.
            Synchro synchro = new Synchro(u => calls.Add("ghost " + u), u => calls.Add("rage " + u), u => calls.Add("shape " + u));
            SynchroData first = new SynchroData(10);
            // Role 11 asks for All, which the expected calls show as both a rage call and a shape
            // call for 11.
            first.PlayerDatas.Add(Player("p1", "g1", SynchroPlayerData.eDeposit.None, Rage("10"), new SynchroRoleData { Uid = "11", SkillType = SynchroRoleData.eSkillType.All }));
            first.PlayerDatas.Add(Player("p2", "g2", SynchroPlayerData.eDeposit.Deposit, Rage("20")));
            first.PlayerDatas.Add(Player("p3", "g3", SynchroPlayerData.eDeposit.NoDeposit, Rage("30")));
            SynchroData second = new SynchroData(10);
            second.PlayerDatas.Add(Player("p1", "", SynchroPlayerData.eDeposit.None, new SynchroRoleData { Uid = "12", SkillType = SynchroRoleData.eSkillType.ChangeShapeSkill }));
            synchro.AddAction(first);
            synchro.AddAction(second);
            synchro.AddAction(new SynchroData(60));

            // Time 9 comes before the first action's time of 10, so nothing is replayed yet.
            Assert.True(synchro.UpdateAction(9));
            Assert.Empty(calls);
            Assert.True(synchro.UpdateAction(10));
            // Only p1's entries appear in the expected calls. p2 (Deposit) and p3 (NoDeposit)
            // produce none, even though they name spirits and rage roles.
            Assert.Equal(new[] { "ghost g1", "rage 10", "rage 11", "shape 11" }, calls);
            // The second action also has time 10, but it replays on a separate call: one turn per
            // call.
            Assert.True(synchro.UpdateAction(10));
            Assert.Equal("shape 12", calls.Last());

            // The expected speeds fall as the argument grows: 10 gives 6, 50 gives 2 and 56 gives
            // 1.
            synchro.SetPlaySpeed(10);
            Assert.Equal(6, synchro.PlaySpeed);
            synchro.SetPlaySpeed(50);
            Assert.Equal(2, synchro.PlaySpeed);
            synchro.SetPlaySpeed(56);
            Assert.Equal(1, synchro.PlaySpeed);
            Assert.Equal(12, synchro.GetLastFrame());
            Assert.True(synchro.UpdateAction(60));
            // After the time-60 action has been consumed, the queue is empty and UpdateAction
            // returns false.
            Assert.False(synchro.UpdateAction(61));
        }

        [Fact]
        public void SynchroPlayerDataRoundTripsThroughBytes()
        {
            SynchroPlayerData data = Player("p1", "g1", SynchroPlayerData.eDeposit.NoDeposit, Rage("10"),
                new SynchroRoleData { Uid = "11", SkillType = SynchroRoleData.eSkillType.All });
            ByteBuffer bytes = new ByteBuffer();
            data.BytesWrite(bytes);
            SynchroPlayerData read = new SynchroPlayerData();
            read.BytesRead(bytes);
            Assert.Equal(new object[] { "p1", "g1", SynchroPlayerData.eDeposit.NoDeposit }, new object[] { read.Uid, read.UseGhostUid, read.Deposit });
            // The order of the roles and each role's skill type both survive the round trip.
            Assert.Equal(new[] { "10:AngerSkill", "11:All" }, read.RoleDatas.Select(r => r.Uid + ":" + r.SkillType));
        }
    }
}
