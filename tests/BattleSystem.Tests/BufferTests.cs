/*
 * Checks buffers, the timed effects rage skills put on roles: stuns, stat changes and drains,
 * damage and heals over rounds, shields and strike-back, stacking, immunity, removal, perpetual
 * buffers, lethargy, war cry, charm and absolute defence. Each test builds a small scene from
 * TestData, often adding a skill with TestData.AddBufferSkill from a skill id, a second value and
 * a comma list of buffer ids. It then queues a rage skill after Start, runs frames and reads
 * buffers, controls, stats, HP and events. Skills recorded by TestData.RecordSkills are strings
 * such as "1:d0:1", whose first field is the round and second the acting role's uid.
 */
using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using Xunit;

namespace BattleSystem.Tests
{
    public class BufferTests
    {
        const BattleDef.ECampType Attack = BattleDef.ECampType.eCampType_Attack;
        const BattleDef.ECampType Defense = BattleDef.ECampType.eCampType_Defense;

        /// <summary>
        /// Runs before every test, as xUnit makes a new instance of the class for each.
        /// </summary>
        public BufferTests()
        {
            TestData.LoadTables();
        }

        /// <summary>
        /// a0 (rage full, rage skill angerSkill) and a1 against d0 and d1; a0's rage skill is
        /// queued at once.
        /// </summary>
        static BattleScene CastOnStart(int angerSkill, int maxRound = 20, int a1Skill = 11, int a1Anger = 0)
        {
            // Seed 5 for every caller. a1 defaults to skill 11 with empty rage, so only a0's skill
            // is queued unless a test queues a1's too.
            BattleScene scene = TestData.Scene(
                new[] { TestData.Fighter("a0", Attack, 0, anger: 100, angerSkill: angerSkill), TestData.Fighter("a1", Attack, 1, anger: a1Anger, angerSkill: a1Skill) },
                new[] { TestData.Fighter("d0", Defense, 0), TestData.Fighter("d1", Defense, 1) }, 5, maxRound);
            scene.Start();
            // Fails the test at once if a0's rage skill could not be queued.
            Assert.True(scene.AddAngerSkill(scene.Attackers[0], false));
            return scene;
        }

        /// <summary>
        /// Damage a role takes from buffers, which hand no effect to DecrHP.
        /// </summary>
        static List<int> BufferDamage(BattleRole role)
        {
            List<int> hurts = new List<int>();
            // args[1] is the amount and args[3] the effects array, and an empty array marks buffer
            // damage. The list fills while frames run, so callers get it before running.
            role.AddEventListener(BattleEventDef.ERoleEvent.eRole_DecrHP, args => { if (((object[])args[3]).Length == 0) hurts.Add((int)args[1]); });
            return hurts;
        }

        [Fact]
        public void UseBufferSkillStunsItsTargetForOneTurn()
        {
            // Skill 21 with a two-round limit; after 12 frames the cast has landed and d0 is
            // stunned.
            BattleScene scene = CastOnStart(21, 2);
            List<string> used = TestData.RecordSkills(scene);
            TestData.RunFrames(scene, 12);
            BattleRole d0 = scene.Defensers[0];
            Assert.True(d0.CheckControl(BattleDef.EControlType.Stun));

            TestData.Run(scene);
            // d1 acts in round 1 while the stunned d0 does not. d0 acts again in round 2, and by
            // the end the stun and its buffer 1201 are gone, so the stun held for one turn.
            Assert.Contains("1:d1:1", used);
            Assert.DoesNotContain("1:d0:1", used);
            Assert.Contains("2:d0:1", used);
            Assert.False(d0.CheckControl(BattleDef.EControlType.Stun));
            Assert.False(d0.HasBuffer("1201"));
        }

        [Fact]
        public void AdditionBuffersLowerAStatAndSuckItCapped()
        {
            BattleScene scene = CastOnStart(22);
            TestData.RunFrames(scene, 30);
            // d0 ends at 700 after losing 300, so it started at 1000. If a0 starts at that same
            // 1000, its 20% cap is 200 and it ends at 1000 + 200 = 1200.
            Assert.Equal(700, scene.Defensers[0].GetPhysicalAttack());
            // 300 taken, capped at 20% of a0's own attack.
            Assert.Equal(1200, scene.Attackers[0].GetPhysicalAttack());
        }

        [Fact]
        public void ChangeBuffersActAtTheirTimeForTheirRounds()
        {
            // a0 casts skill 25 and a1, also at full rage, casts skill 24; the limit is three
            // rounds.
            BattleScene scene = CastOnStart(25, 3, 24, 100);
            Assert.True(scene.AddAngerSkill(scene.Attackers[1], false));
            List<int> poison = BufferDamage(scene.Defensers[0]);
            List<int> heals = new List<int>();
            scene.Attackers[0].AddEventListener(BattleEventDef.ERoleEvent.eRole_IncrHP, args => heals.Add((int)args[1]));
            // Both attackers emptied their rage by casting, so the 50 each holds after 25 frames
            // was gained in the frames since.
            TestData.RunFrames(scene, 25);
            Assert.Equal(50, scene.Attackers[0].GetAnger());
            Assert.Equal(50, scene.Attackers[1].GetAnger());

            TestData.Run(scene);
            // By the end d0 took two 300 buffer ticks and a0 two 400 heals, and buffer 1102 on d0
            // has run out.
            Assert.Equal(new[] { 300, 300 }, poison);
            Assert.Equal(new[] { 400, 400 }, heals);
            Assert.False(scene.Defensers[0].HasBuffer("1102"));
        }

        [Fact]
        public void ShieldAbsorbsAndHitBuffersStrikeBack()
        {
            BattleScene scene = CastOnStart(23, 2);
            List<string> used = TestData.RecordSkills(scene);
            BattleRole a0 = scene.Attackers[0];
            BattleRole d0 = scene.Defensers[0];
            // Every hurt a0 takes, absorbed or not; reflected holds only d0's buffer damage.
            List<int> taken = new List<int>();
            a0.AddEventListener(BattleEventDef.ERoleEvent.eRole_DecrHP, args => taken.Add((int)args[1]));
            List<int> reflected = BufferDamage(d0);

            // Two 300 hits at half absorbed put 300 into the 500 shield, so it lasts through both.
            // The 150 strike-back is half a 300 hit, under the 250 that 5% gives if a0's max HP is
            // 5000.
            TestData.Run(scene);
            // Half of each 300 hit is absorbed while the 500 shield lasts.
            Assert.Equal(new[] { 150, 150 }, taken);
            // Turn blade: half the hit back, capped at 5% of a0's max HP.
            Assert.Equal(150, reflected.First());
            // Turn control: d0, who hit a0, is stunned for its next turn.
            Assert.Contains("1:d0:1", used);
            Assert.DoesNotContain("2:d0:1", used);

            // A flat shield larger than the hit absorbs the hit and no more.
            BattleScene.InitSystemWeb(new[] { new[] { "ShieldBufferConfig", "id\tbufferType\tround\troundTimeType\tvalueType\tvalues\tabsorbValueType\tabsorbValue\n1302\tShield\t3\tActionAfter\tAbsolute\t2000\tAbsolute\t500\n" } });
            TestData.AddBufferSkill("99", "4", "1302");
            scene = TestData.Scene(new[] { TestData.Fighter("a0", Attack, 0, anger: 100, angerSkill: 99) }, new[] { TestData.Fighter("d0", Defense, 0) }, 5, 2);
            scene.Start();
            Assert.True(scene.AddAngerSkill(scene.Attackers[0], false));
            // A fresh scene has a fresh a0 that the old listener does not hear, so the list is
            // cleared and a new listener added.
            taken.Clear();
            scene.Attackers[0].AddEventListener(BattleEventDef.ERoleEvent.eRole_DecrHP, args => taken.Add((int)args[1]));
            TestData.Run(scene);
            Assert.Equal(new[] { 0, 0 }, taken);
            Assert.Equal(5000, scene.Attackers[0].HP);
        }

        [Fact]
        public void SameBufferDoesNotStackAndImmunityRejectsControls()
        {
            // Buffer 1001 is listed twice and 1401 once; d0's skill 92 carries 1210.
            TestData.AddBufferSkill("91", "4", "1001,1001,1401");
            TestData.AddBufferSkill("92", "2", "1210");
            BattleScene scene = TestData.Scene(
                new[] { TestData.Fighter("a0", Attack, 0, anger: 100, angerSkill: 91), TestData.Fighter("a1", Attack, 1) },
                new[] { TestData.Fighter("d0", Defense, 0, anger: 100, angerSkill: 92) });
            scene.Start();
            scene.AddAngerSkill(scene.Attackers[0], false);
            BattleRole a0 = scene.Attackers[0];
            int rejected = 0;
            a0.AddEventListener(BattleEventDef.ERoleEvent.eRole_Immune, args => rejected++);

            TestData.RunFrames(scene, 40);
            // Attack ends at 1200 although 1001 was listed twice. a0 rejects one control with an
            // Immune event and is not stunned, while a1 beside it is.
            Assert.Equal(1200, a0.GetPhysicalAttack());
            Assert.Equal(1, rejected);
            Assert.False(a0.CheckControl(BattleDef.EControlType.Stun));
            Assert.True(scene.Attackers[1].CheckControl(BattleDef.EControlType.Stun));
        }

        [Fact]
        public void RemoveBufferStripsEveryBufferOfItsKind()
        {
            TestData.AddBufferSkill("91", "4", "1102,1203,1001");
            TestData.AddBufferSkill("92", "3", "1501");
            BattleScene scene = TestData.Scene(
                new[] { TestData.Fighter("a0", Attack, 0, anger: 100, angerSkill: 92), TestData.Fighter("a1", Attack, 1, anger: 100, angerSkill: 91) },
                new[] { TestData.Fighter("d0", Defense, 0) });
            scene.Start();
            BattleRole a1 = scene.Attackers[1];
            scene.AddAngerSkill(a1, false);
            // After 12 frames a1's own cast has put 1102, a silence and 1001 on it.
            TestData.RunFrames(scene, 12);
            Assert.True(a1.HasBuffer("1102") && a1.CheckControl(BattleDef.EControlType.Silence) && a1.HasBuffer("1001"));

            // a0's skill 92 carries 1501. Twelve frames later 1102 and 1203 are gone and 1501 has
            // not stayed, but 1001 remains.
            scene.AddAngerSkill(scene.Attackers[0], false);
            TestData.RunFrames(scene, 12);
            Assert.False(a1.HasBuffer("1102") || a1.HasBuffer("1203") || a1.HasBuffer("1501"));
            Assert.True(a1.HasBuffer("1001"));
        }

        [Fact]
        public void PerpetualBuffersFromRoleDataActFromTheStart()
        {
            BattleRoleData data = new BattleRoleData();
            data.Init(TestData.RoleTerm(1001, 11, 1, 0, 4000, perpetualBuffers: new[] { "1004", "1104" }));
            // The buffers come from the role data, so they act before Start: defence already reads
            // 500.
            BattleScene scene = TestData.Scene(new[] { data }, new[] { TestData.Fighter("d0", Defense, 0) });
            BattleRole a0 = scene.Attackers[0];
            Assert.Equal(500, a0.GetPhysicalDefense());

            scene.Start();
            TestData.RunFrames(scene, 3);
            // HP goes from the 4000 given in the term to 4200 within three frames, and both
            // buffers are still there after the whole battle.
            Assert.Equal(4200, a0.HP);
            TestData.Run(scene);
            Assert.True(a0.HasBuffer("1004") && a0.HasBuffer("1104"));
        }

        /// <summary>
        /// The uids each normal or rage skill of the role ends up aimed at.
        /// </summary>
        static List<string> Targets(BattleRole role)
        {
            List<string> targets = new List<string>();
            // args[2] of UsedSkill is the BattleParams whose targets are collected; the list fills
            // as frames run.
            role.AddEventListener(BattleEventDef.ERoleEvent.eRole_UsedSkill, args => targets.AddRange(((BattleParams)args[2]).Targets.Select(t => t.Uid)));
            return targets;
        }

        [Fact]
        public void LethargySkipsTurnsUntilTheRoleIsHit()
        {
            TestData.AddBufferSkill("91", "2", "1202");
            BattleScene scene = TestData.Scene(new[] { TestData.Fighter("a0", Attack, 0, anger: 100, angerSkill: 91) },
                new[] { TestData.Fighter("d0", Defense, 0), TestData.Fighter("d1", Defense, 1) }, 5, 3);
            List<string> used = TestData.RecordSkills(scene);
            scene.Start();
            scene.AddAngerSkill(scene.Attackers[0], false);
            // The three-round limit leaves round 3 to show d1 acting again.
            TestData.Run(scene);
            // a0 hits d0 awake; d1 sleeps through the two rounds its lethargy lasts.
            Assert.Contains("1:d0:1", used);
            Assert.DoesNotContain("1:d1:1", used);
            Assert.DoesNotContain("2:d1:1", used);
            Assert.Contains("3:d1:1", used);
        }

        [Fact]
        public void WarCryAndCharmRetargetNormalAttacks()
        {
            // a1 casts skill 91 carrying 1205. With a one-round limit, every normal attack d0
            // makes lands on a1 alone.
            TestData.AddBufferSkill("91", "2", "1205");
            BattleScene scene = TestData.Scene(new[] { TestData.Fighter("a0", Attack, 0), TestData.Fighter("a1", Attack, 1, anger: 100, angerSkill: 91) },
                new[] { TestData.Fighter("d0", Defense, 0), TestData.Fighter("d1", Defense, 1) }, 5, 1);
            List<string> d0Targets = Targets(scene.Defensers[0]);
            scene.Start();
            scene.AddAngerSkill(scene.Attackers[1], false);
            TestData.Run(scene);
            Assert.Equal(new[] { "a1" }, d0Targets.Distinct());

            // Seed 9 here. a0's skill 92 carries 1204, and after 12 frames d0 is charmed, so every
            // target it then picks is on its own side, with uids starting with d.
            TestData.AddBufferSkill("92", "1", "1204");
            BattleScene charmed = TestData.Scene(new[] { TestData.Fighter("a0", Attack, 0, anger: 100, angerSkill: 92), TestData.Fighter("a1", Attack, 1) },
                new[] { TestData.Fighter("d0", Defense, 0), TestData.Fighter("d1", Defense, 1) }, 9, 1);
            BattleRole d0 = charmed.Defensers[0];
            List<string> charmedTargets = Targets(d0);
            charmed.Start();
            charmed.AddAngerSkill(charmed.Attackers[0], false);
            TestData.RunFrames(charmed, 12);
            Assert.True(d0.CheckControl(BattleDef.EControlType.Charm));
            TestData.Run(charmed);
            Assert.All(charmedTargets, uid => Assert.StartsWith("d", uid));
        }

        [Fact]
        public void AbsoluteDefenceSealsSilenceAndRageLocks()
        {
            // a0's skill 91 carries 1207 and a1's skill 92 carries 1203, 1206, 1208, 1209 and
            // 1101; the limit is one round.
            TestData.AddBufferSkill("91", "4", "1207");
            TestData.AddBufferSkill("92", "2", "1203,1206,1208,1209,1101");
            BattleScene scene = TestData.Scene(new[] { TestData.Fighter("a0", Attack, 0, anger: 100, angerSkill: 91), TestData.Fighter("a1", Attack, 1, anger: 100, angerSkill: 92) },
                new[] { TestData.Fighter("d0", Defense, 0), TestData.Fighter("d1", Defense, 1) }, 5, 1);
            BattleRole a0 = scene.Attackers[0];
            BattleRole d0 = scene.Defensers[0];
            List<int> heals = new List<int>();
            d0.AddEventListener(BattleEventDef.ERoleEvent.eRole_IncrHP, args => heals.Add((int)args[1]));
            scene.Start();
            scene.AddAngerSkill(a0, false);
            scene.AddAngerSkill(scene.Attackers[1], false);
            TestData.RunFrames(scene, 20);
            // Rage is raised to full only to show AddAngerSkill is refused, then taken back so the
            // final rage of 0 reflects the battle alone.
            d0.IncrAnger(100);
            Assert.False(scene.AddAngerSkill(d0, false));
            d0.DecrAnger(100);

            TestData.Run(scene);
            // a0 loses no HP while d0 does; d0 gains no rage, and its one IncrHP event carries 0.
            Assert.Equal(5000, a0.HP);
            Assert.True(d0.HP < 5000);
            Assert.Equal(0, d0.GetAnger());
            Assert.Equal(new[] { 0 }, heals);
        }
    }
}
