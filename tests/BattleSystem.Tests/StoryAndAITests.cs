/*
 * Tests scene flow driven by bench roles, story calls and role AI, and the AI conditions one at a
 * time. A bench role fills a fallen fighter's slot and takes its turn. Story calls swap and cast
 * rage skills, add a fighter, and pause or resume the battle. Some defender ids come with AI
 * configs that take turns away from normal attacks. The Condition helper replaces condition 9 in
 * the tables, and Bind loads any condition by id, can chain a second one, and binds it to a scene
 * and role before Check runs.
 */
using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using Xunit;

namespace BattleSystem.Tests
{
    public class StoryAndAITests
    {
        const BattleDef.ECampType Attack = BattleDef.ECampType.eCampType_Attack;
        const BattleDef.ECampType Defense = BattleDef.ECampType.eCampType_Defense;

        public StoryAndAITests()
        {
            TestData.LoadTables();
        }

        [Fact]
        public void BenchRoleTakesTheDeadFightersSlotAndTurn()
        {
            // a0 has only 300 HP, so it falls early; b6 and b7 are both bench roles at position 6.
            BattleRoleData[] attackers = { TestData.Fighter("a0", Attack, 0, 300), TestData.Fighter("a1", Attack, 1, 20000), TestData.Fighter("b6", Attack, 6, 20000), TestData.Fighter("b7", Attack, 6, 20000) };
            BattleScene scene = TestData.Scene(attackers, TestData.Team(Defense, 2), 5, 3);
            List<string> used = TestData.RecordSkills(scene);
            List<int> entries = new List<int>();
            // The frames at which the substitution starts and ends are logged so the length of the
            // entry can be measured.
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_AddSubstitution, args => entries.Add(scene.Frame));
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_AddedSubstitution, args => entries.Add(scene.Frame));
            // Bench roles are not in the scene until they enter.
            Assert.Null(scene.GetBattleRole("b6"));

            TestData.Run(scene);
            Assert.Equal(2, entries.Count);
            // The entry lasts Substitution.FRAME - 1 frames between the two events.
            Assert.Equal(Substitution.FRAME - 1, entries[1] - entries[0]);
            Assert.Equal("b6", scene.Attackers[0].Uid);
            Assert.Equal(0, scene.Attackers[0].PostionIndex);
            Assert.Contains("1:a0:1", used);
            Assert.Contains("2:b6:1", used);
            // The bench role acts first among the attackers, in a0's place.
            Assert.True(used.IndexOf("2:b6:1") < used.IndexOf("2:a1:1"));
            // a0's slot is filled once, though it stays in the slot during b6's entry.
            Assert.Null(scene.GetBattleRole("b7"));
        }

        [Fact]
        public void StoryCallsAddAFighterCastSwapAndPause()
        {
            BattleRoleData story = new BattleRoleData();
            // The role is built by hand with anger skill 11, extra skill arrays {12}, {1}, {0}, 40
            // anger and position 1.
            story.Init("1001", "a1", Attack, 5000, 5000, 1000, 1000, 400, 300, 9500, 500, 1500, 500, 1, 1, 11, 1, 0, 0, 40, 100, 150, 1,
                new[] { 12 }, new[] { 1 }, new[] { 0 });
            BattleScene scene = TestData.Scene(new[] { TestData.Fighter("a0", Attack, 0), story }, TestData.Team(Defense, 2), 5, 2);
            List<string> used = TestData.RecordSkills(scene);
            scene.Start();
            BattleRole a1 = scene.Attackers[1];

            a1.ChangeSkillByStory("12");
            Assert.Equal("12", a1.AngerSkillID);
            // A story cast spends the anger at once, and the asserts show that it is not logged as
            // a battle skill command.
            scene.AddAngerSkillByStory(a1);
            Assert.Equal(0, a1.GetAnger());
            Assert.Empty(scene.GetBattleSkillCmdList());
            TestData.RunFrames(scene, 3);
            // The first logged use is the swapped-in skill 12, in round 1.
            Assert.Equal("1:a1:12", used.First());
            a1.ResetAngerSkill();
            Assert.Equal("11", a1.AngerSkillID);

            scene.AddSubstitutionByStory(TestData.Fighter("a2", Attack, 2), true);
            // The slot stays empty until the entry finishes, after FRAME + 1 frames.
            Assert.Null(scene.Attackers[2]);
            TestData.RunFrames(scene, Substitution.FRAME + 1);
            Assert.Equal("a2", scene.Attackers[2].Uid);
            // a2 joins the full attacker list exactly once.
            Assert.Single(scene.AllAttacker, r => r.Uid == "a2");

            scene.SetWaitForStory(true);
            TestData.RunFrames(scene, 60);
            int count = used.Count;
            // During the 200 frames after the first 60, no skill is used while the battle waits
            // for the story.
            TestData.RunFrames(scene, 200);
            Assert.Equal(count, used.Count);
            scene.SetWaitForStory(false);
            TestData.Run(scene);
            Assert.True(used.Count > count);
            // Once resumed, a2 takes turns with its normal skill 1.
            Assert.Contains(used, u => u.EndsWith(":a2:1"));
        }

        [Fact]
        public void DefenderAIFiresOnceAndUsesTheTurn()
        {
            // d0 uses role id 2002, which brings the AI config from the sample tables.
            BattleScene scene = TestData.Scene(TestData.Team(Attack, 2), new[] { TestData.Fighter("d0", Defense, 0, sid: "2002"), TestData.Fighter("d1", Defense, 1) }, 5, 3);
            List<string> used = TestData.RecordSkills(scene);
            TestData.Run(scene);
            // Child 1 (round 2 or later) fires in round 2; child 2 (low HP and at most one enemy) never does.
            Assert.Contains("1:d0:1", used);
            // In round 2, d0's turn goes to the AI action, so its normal skill 1 is missing there.
            Assert.DoesNotContain("2:d0:1", used);
            Assert.Contains("3:d0:1", used);
            // d1 has no such AI and attacks normally in round 2.
            Assert.Contains("2:d1:1", used);

            // Two children sharing group 0 (round 2 or later), then a child with no conditions,
            // which fires at once.
            BattleScene.InitSystemWeb(new[]
            {
                new[] { "BattleRoleChildAIConfig", "id\tqueue\tpriority\tconditions\tactions\n3\t0\t1\t1\t1\n4\t0\t2\t1\t1\n5\t-1\t1\t\t1\n" },
                new[] { "BattleRoleAIConfig", "id\tchildids\n2\t3,4,5\n" },
                new[] { "BattleRoleConfig", "id\tdeathTime\thurtTime\thurtPostion1\thurtPostion2\tAIconfigID\n2003\t2\t0.3\t0,1,0.6\t0,0,1.2;0,0,1.6\t2\n" },
            });
            scene = TestData.Scene(TestData.Team(Attack, 2), new[] { TestData.Fighter("d0", Defense, 0, sid: "2003"), TestData.Fighter("d1", Defense, 1) }, 5, 3);
            used = TestData.RecordSkills(scene);
            TestData.Run(scene);
            // d0's normal attack appears only in round 3. Its round 1 turn went to child 5 and its
            // round 2 turn to one child of group 0, so the second child in the same group did not
            // take a turn.
            Assert.Equal(new[] { "3:d0:1" }, used.Where(u => u.Contains(":d0:")));
        }

        static Condition Bind(string id, BattleScene scene, BattleRole role, string chainedId = null)
        {
            // The config entry builds a new Condition, so each Bind call checks from a new state.
            Condition condition = Config.get<BattleRoleAIConditionConfig>(id).get();
            if (chainedId != null)
            {
                // The chained condition is attached to the first one, and Check then passes only
                // if both do.
                condition.SetCondition(Config.get<BattleRoleAIConditionConfig>(chainedId).get());
            }
            condition.SetBattleScene(scene, role);
            return condition;
        }

        /// <summary>
        /// Adds condition 9: its compare type, value type, value and addValue as given.
        /// </summary>
        static void Condition(string type, string a, string b, int compare, int valueType, int value, string addValue)
        {
            // Each call replaces entry 9 through InitSystemWeb, so the next Bind("9") reads the
            // values just given.
            BattleScene.InitSystemWeb(new[] { new[] { "BattleRoleAIConditionConfig", "id\ttype\tchooseTargetIDA\tchooseTargetIDB\tcompareType\tvalueType\tvalue\taddValue\n"
                + "9\t" + type + "\t" + a + "\t" + b + "\t" + compare + "\t" + valueType + "\t" + value + "\t" + addValue + "\n" } });
        }

        [Fact]
        public void ConditionsCompareAbsoluteAndRelativeValues()
        {
            BattleScene scene = TestData.Scene(TestData.Team(Attack, 2), TestData.Team(Defense, 2), 5, 10);
            BattleRole d0 = scene.Defensers[0];
            // Enemies alive against 2, for each compare type.
            bool[] expected = { false, true, true, false, true };
            for (int compare = 0; compare < 5; compare++)
            {
                Condition("RoleCount", "2", "", compare, 0, 2, "0");
                Assert.Equal(expected[compare], Bind("9", scene, d0).Check());
            }

            // HP under 50% of max HP (relative to target B's sum).
            Condition hpLow = Bind("2", scene, d0);
            Assert.False(hpLow.Check());
            // d0 has 5000 HP; 2600 damage leaves 2400, which is under half of 5000 (2500).
            d0.DecrHP(2600, false);
            Assert.True(hpLow.Check());

            // Rounds: played against 2, or left (maxRound - round) against 50% of maxRound.
            Assert.False(Bind("1", scene, d0).Check());
            // With 10 max rounds, half is 5, and rounds left are compared against that.
            Condition("RountCount", "", "", 4, 1, 50, "true");
            Assert.True(Bind("9", scene, d0).Check());

            // Has buffer, by id or by type.
            Assert.False(Bind("3", scene, d0).Check());
            Condition("HasBuffer", "4", "", 0, 0, (int)BattleDef.EBufferType.Shield, "true");
            Condition shielded = Bind("9", scene, d0);
            Assert.False(shielded.Check());
            // Adding buffer 1301 makes the by-type check pass, which shows that 1301 is a Shield
            // buffer.
            Buffer shield = BufferConfig.GetBufferConfig("1301").NewBuffer();
            d0.AddBuffer(shield);
            Assert.True(shielded.Check());
        }

        [Fact]
        public void ChainedConditionsMustAllPass()
        {
            BattleScene scene = TestData.Scene(TestData.Team(Attack, 2), TestData.Team(Defense, 2), 5, 10);
            BattleRole d0 = scene.Defensers[0];
            // 4000 damage leaves d0 at 1000 of 5000 HP, so condition 2 passes alone.
            d0.DecrHP(4000, false);
            Assert.True(Bind("2", scene, d0).Check());
            // Chained in either order, condition 4 still fails, and so does the pair.
            Assert.False(Bind("2", scene, d0, "4").Check());
            Assert.False(Bind("4", scene, d0, "2").Check());
            scene.Attackers[1].DecrHP(5000, false);
            // Condition 4 passes once attacker a1 has lost 5000, its full HP, and the chained pair
            // then passes.
            Assert.True(Bind("2", scene, d0, "4").Check());
        }
    }
}
