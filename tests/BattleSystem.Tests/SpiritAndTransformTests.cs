/*
 * Tests spirit (ghost) skills and transformation in plain two-side battles. Spirits are refused in
 * round 1, accepted once from round 2 and never again, and their damage and attack boost match the
 * table values. A side can fight with no spirit array against a spirit loaded through
 * InitSystemWeb. The power gauge fills in steps of 15 up to the maximum, and a full gauge lets a
 * role transform. After transforming, the same role's rage request casts a different skill.
 */
using System.Collections.Generic;
using System.Linq;
using BattleSystem;
using Xunit;

namespace BattleSystem.Tests
{
    public class SpiritAndTransformTests
    {
        const BattleDef.ECampType Attack = BattleDef.ECampType.eCampType_Attack;
        const BattleDef.ECampType Defense = BattleDef.ECampType.eCampType_Defense;

        public SpiritAndTransformTests()
        {
            TestData.LoadTables();
        }

        [Fact]
        public void SpiritsFireFromRoundTwoOncePerBattle()
        {
            // 2 against 2 with seed 5 and 4 rounds; each side has one spirit of skill 701, at
            // different values.
            BattleScene scene = TestData.Scene(TestData.Team(Attack, 2), TestData.Team(Defense, 2), 5, 4,
                new[] { new GhostData("g1", 701, 3, 1, 0) }, new[] { new GhostData("g2", 701, 1, 0, 0) });
            List<BattleDef.ECampType> spirits = new List<BattleDef.ECampType>();
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_SpreadGhostSkill, args => spirits.Add(((GhostBattleSkill)args[0]).CampType));
            List<int> d0Hurt = new List<int>();
            // args[1] of the HP-loss event is the amount, so each hit on defender 0 is logged.
            scene.Defensers[0].AddEventListener(BattleEventDef.ERoleEvent.eRole_DecrHP, args => d0Hurt.Add((int)args[1]));
            scene.Start();
            // A request in round 1 is refused.
            Assert.False(scene.AddGhostBattleSkill(Attack, "g1", false));
            while (scene.CurrentRound < 2)
            {
                scene.Update();
            }
            // The defenders' auto spirit has been queued by the new round.
            Assert.True(scene.AddGhostBattleSkill(Attack, "g1", false));
            // A second request in the same battle is refused once one has been accepted.
            Assert.False(scene.AddGhostBattleSkill(Attack, "g1", false));
            // Clearing the log here makes the first entry logged afterwards the spirit's hit,
            // which the 550 assert depends on.
            d0Hurt.Clear();
            TestData.RunFrames(scene, 45);
            Assert.Equal(new[] { Attack, Defense }, spirits.OrderBy(c => c));
            // (400 + 50 * (3 - 1)) * (1 + 0.1) magic damage on each enemy, attack +20% on each friend.
            Assert.Equal(550, d0Hurt.First());
            // 1200 is the fighters' 1000 raised by 20%, on one role of each side, since both
            // spirits fired.
            Assert.Equal(1200, scene.Attackers[1].GetPhysicalAttack());
            Assert.Equal(1200, scene.Defensers[1].GetPhysicalAttack());

            TestData.Run(scene);
            Assert.NotEqual(BattleDef.ECampType.none, scene.Result);
            // Over the whole battle each side's spirit fires exactly once.
            Assert.Equal(2, spirits.Count);
            Assert.False(scene.AddGhostBattleSkill(Attack, "g1", false));
            // Only the attack side's manual request is logged as a spirit command.
            Assert.Single(scene.GetGhostSkillCmdList());

            // A side with no spirit array, against a spirit whose impact and damage share a frame.
            BattleScene.InitSystemWeb(new[]
            {
                new[] { "GhostAttackEffectConfig", "id\tspreadId\tchooseTargetId\thurtType\tframe\thitFrames\tbulletHitFrame\tghostValueType\tghostBaseValue\tghostLevelGrowth\tghostExponentRate\n4003\t1\t2\teHurt_Magic\t12\t6\t6\tx\t400\t50\t0,0.1\n" },
                new[] { "GhostBattleSkillConfig", "id\ttype\teffectIds\tspreadFrame\n702\teAnger\t4003\t10\n" },
            });
            // The spirit uses skill 702 from the table just added, at the same 3, 1, 0 values as
            // g1.
            GhostData g3 = new GhostData("g3", 702, 3, 1, 0);
            // The attack side passes null where its spirit array would go.
            scene = new BattleScene(TestData.Team(Attack, 2), null, TestData.Team(Defense, 2), new[] { g3 }, BattleDef.EBattleDataType.Mission,
                BattleDef.EBattleSceneType.None, 1000, 1000, 5, 4, (BattleDef.EFormationType)1, BattleDef.EFormationDirection.left);
            TestData.Run(scene);
            // 1100 is 550 on each of the two defenders: (400 + 50 * 2) * 1.1.
            Assert.Equal(1100, g3.Skill.AllHurt);
        }

        [Fact]
        public void FullGaugeTransformsWithTheAwakenedRageSkill()
        {
            // a0 has role id 1003 and starts with 100 anger.
            BattleScene scene = TestData.Scene(new[] { TestData.Fighter("a0", Attack, 0, 9000, 100, "1003"), TestData.Fighter("a1", Attack, 1, 9000) },
                TestData.Team(Defense, 2), 5, 10);
            BattleRole a0 = scene.Attackers[0];
            List<int> gauge = new List<int>();
            // On each gauge event tagged with the Defense camp, the attackers' power point is
            // logged.
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_UpdateChangePower, args => { if ((BattleDef.ECampType)args[1] == Defense) gauge.Add(scene.AttackerPowerPoint); });
            List<string> used = TestData.RecordSkills(scene);
            scene.Start();
            // A transform request with an empty gauge is refused.
            Assert.False(scene.AddShapeChangeSkill(a0, false));
            while (scene.AttackerPowerPoint < BattleScene.Max_POWER_POINT)
            {
                scene.Update();
            }
            // The gauge rises by 15 at each step, and the seventh step is held at 100 instead of
            // reaching 105.
            Assert.Equal(new[] { 15, 30, 45, 60, 75, 90, 100 }, gauge);

            Assert.True(scene.AddShapeChangeSkill(a0, false));
            // Transforming spends the whole gauge.
            Assert.Equal(0, scene.AttackerPowerPoint);
            TestData.RunFrames(scene, 15);
            Assert.Contains(used, u => u.EndsWith(":a0:601"));
            Assert.True(a0.ShapeChangeSkill.IsUsedShape);
            // After transforming, a0's physical attack is 1200, up from 1000.
            Assert.Equal(3, a0.ShapeChangeSkill.CurrentRound);
            Assert.Equal(1200, a0.GetPhysicalAttack());

            Assert.True(scene.AddAngerSkill(a0, false));
            TestData.RunFrames(scene, 3);
            // A rage request after transforming casts 13, the third skill id Fighter passes, and
            // not the usual 11.
            Assert.EndsWith(":a0:13", used.Last());
            Assert.Single(scene.GetShapeChangeSkillCmdList());
        }
    }
}
