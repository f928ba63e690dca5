/*
 * Drives BattleScene battles built by the TestData helpers and checks how they end. A seeded
 * three-on-three fight ends with the attackers winning and repeats frame for frame with the same
 * seed. A round limit hands the win to the defence, and rage skills are either queued by
 * AddAngerSkill or cast by an auto role. Listeners are added before Start, and the scene's command
 * lists are read after frames run.
 */
using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using Xunit;

namespace BattleSystem.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the tables are loaded again before every
        /// test.
        /// </summary>
        public BattleTests()
        {
            TestData.LoadTables();
        }

        /// <summary>
        /// Sums current HP so two runs can be compared by one number.
        /// </summary>
        static int TotalHp(IEnumerable<BattleRole> roles)
        {
            return roles.Sum(r => r.HP);
        }

        [Fact]
        public void SeededBattleEndsWithAWinnerAndRepeats()
        {
            BattleScene first = TestData.Scene(TestData.Team(BattleDef.ECampType.eCampType_Attack, 3), TestData.Team(BattleDef.ECampType.eCampType_Defense, 3, 2000), 42);
            TestData.Run(first);
            Assert.Equal(BattleDef.ECampType.eCampType_Attack, first.Result);
            Assert.All(first.AllDefenser, r => Assert.True(r.IsDead()));
            // The 6000 matches three defenders at 2000 each, all killed.
            Assert.Equal(6000, first.GetCampHurt(BattleDef.ECampType.eCampType_Attack));
            Assert.True(first.GetCampHurt(BattleDef.ECampType.eCampType_Defense) > 0);
            Assert.True(TotalHp(first.AllAttacker) < 15000);

            // Rebuilt from the same inputs and seed 42, so result, round, frame and remaining HP
            // must all match the first run.
            BattleScene again = TestData.Scene(TestData.Team(BattleDef.ECampType.eCampType_Attack, 3), TestData.Team(BattleDef.ECampType.eCampType_Defense, 3, 2000), 42);
            TestData.Run(again);
            Assert.Equal(first.Result, again.Result);
            Assert.Equal(first.CurrentRound, again.CurrentRound);
            Assert.Equal(first.Frame, again.Frame);
            Assert.Equal(TotalHp(first.AllAttacker), TotalHp(again.AllAttacker));
        }

        [Fact]
        public void RoundLimitIsADefenceWin()
        {
            // Seed 3 and a limit of two rounds: a living role is left on each side, and the
            // defence wins when round 2 ends.
            BattleScene scene = TestData.Scene(TestData.Team(BattleDef.ECampType.eCampType_Attack, 2), TestData.Team(BattleDef.ECampType.eCampType_Defense, 2), 3, 2);
            TestData.Run(scene);
            Assert.Equal(BattleDef.ECampType.eCampType_Defense, scene.Result);
            Assert.Equal(2, scene.CurrentRound);
            Assert.Contains(scene.AllDefenser, r => !r.IsDead());
            Assert.Contains(scene.AllAttacker, r => !r.IsDead());
        }

        [Fact]
        public void FullRageCastsTheRageSkillAndIsRecorded()
        {
            BattleRoleData[] attackers = { TestData.Fighter("a0", BattleDef.ECampType.eCampType_Attack, 0, anger: 100), TestData.Fighter("a1", BattleDef.ECampType.eCampType_Attack, 1, anger: 60) };
            BattleScene scene = TestData.Scene(attackers, TestData.Team(BattleDef.ECampType.eCampType_Defense, 2));
            List<BattleSkill> used = new List<BattleSkill>();
            // Records args[2], the BattleSkill each UseSkill event carries, in order of use.
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_UseSkill, args => used.Add((BattleSkill)args[2]));
            scene.Start();
            BattleRole full = scene.Attackers[0];
            BattleRole notFull = scene.Attackers[1];

            // Rage 60 is short of full, so nothing is queued. At 100 the call queues one command
            // for a0 and empties its rage at once, before any frame, which also makes a repeat
            // call fail.
            Assert.False(scene.AddAngerSkill(notFull, false));
            Assert.True(scene.AddAngerSkill(full, false));
            Assert.Equal(0, full.GetAnger());
            Assert.Equal(60, notFull.GetAnger());
            Assert.Equal("a0", Assert.Single(scene.GetBattleSkillCmdList()).Uid);
            Assert.False(scene.AddAngerSkill(full, false));

            // The first skill cast is the queued rage skill, ahead of any normal attack.
            TestData.RunFrames(scene, 3);
            Assert.Equal("11", used.First().ID);
            Assert.Equal(BattleDef.ESkillType.eAnger, used.First().Type);
        }

        [Fact]
        public void AutoRoleCastsItsRageSkillByItself()
        {
            BattleScene scene = TestData.Scene(new[] { TestData.Fighter("a0", BattleDef.ECampType.eCampType_Attack, 0, anger: 100) }, TestData.Team(BattleDef.ECampType.eCampType_Defense, 1));
            List<BattleSkill> used = new List<BattleSkill>();
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_UseSkill, args => used.Add((BattleSkill)args[2]));
            scene.Start();
            // Turning auto on records one auto command rather than a skill command.
            scene.AddAutoCmd(scene.Attackers[0], true);
            Assert.Single(scene.GetBattleAutoCmdList());

            TestData.RunFrames(scene, 3);
            Assert.True(scene.Attackers[0].AutoSkill);
            Assert.Equal(BattleDef.ESkillType.eAnger, used.First().Type);
            Assert.Equal(0, scene.Attackers[0].GetAnger());
            // The auto cast spends all the rage yet adds nothing to the skill command list.
            Assert.Empty(scene.GetBattleSkillCmdList());
        }
    }
}
