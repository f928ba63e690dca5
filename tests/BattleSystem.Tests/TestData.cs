/*
 * Shared helpers for the tests: they load the sample tables, build fighters, teams, scenes and
 * server role terms with fixed stats, step scenes, add a buffer skill and log skill uses. The
 * tables are held through static BattleScene calls and some tests replace them through
 * InitSystemWeb, so the assembly attribute turns off parallel runs and each test class reloads the
 * tables in its constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BattleSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BattleSystem.Tests
{
    /// <summary>
    /// The example's sample tables and fighters, shared by the tests.
    /// </summary>
    static class TestData
    {
        public static void LoadTables()
        {
            // The config folder is looked for under the test output directory.
            string folder = Path.Combine(AppContext.BaseDirectory, "config");
            // Clearing first makes sure that table entries added by an earlier test through
            // InitSystemWeb do not remain.
            BattleScene.RemoveConfig();
            // Each file becomes a [name, text] pair, with the file name (without extension) used
            // as the table name, the same names InitSystemWeb is given.
            BattleScene.InitSystem(Directory.GetFiles(folder, "*.txt")
                .Select(f => new[] { Path.GetFileNameWithoutExtension(f), File.ReadAllText(f) }).ToArray());
        }

        public static BattleRoleData Fighter(string uid, BattleDef.ECampType camp, int position, int hp = 5000, int anger = 0, string sid = "1001", int normalSkill = 1, int angerSkill = 11)
        {
            BattleRoleData data = new BattleRoleData();
            // All stats are fixed, so damage sums can be worked out. The skills passed are the
            // normal skill, the anger skill and 13, which is used after transforming.
            data.Init(sid, uid, camp, hp, hp, 1000, 1000, 400, 300, 9500, 500, 1500, 500,
                normalSkill, 1, angerSkill, 1, 13, 1, anger, 100, 150, position);
            return data;
        }

        public static BattleRoleData[] Team(BattleDef.ECampType camp, int count, int hp = 5000)
        {
            // The uids are "a0", "a1" and so on, or "d0" and so on, by camp, with positions 0 to
            // count - 1.
            return Enumerable.Range(0, count).Select(i => Fighter((camp == BattleDef.ECampType.eCampType_Attack ? "a" : "d") + i, camp, i, hp)).ToArray();
        }

        public static BattleScene Scene(BattleRoleData[] attackers, BattleRoleData[] defenders, int seed = 7, int maxRound = 20, GhostData[] attackGhosts = null, GhostData[] defenseGhosts = null)
        {
            // Null spirit arrays are replaced with empty ones; a test that needs a null side calls
            // the BattleScene constructor itself.
            return new BattleScene(attackers, attackGhosts ?? new GhostData[0], defenders, defenseGhosts ?? new GhostData[0],
                BattleDef.EBattleDataType.Mission, BattleDef.EBattleSceneType.None, 1000, 1000, seed, maxRound,
                (BattleDef.EFormationType)1, BattleDef.EFormationDirection.left);
        }

        /// <summary>
        /// Steps the scene until it has a result, as BattleData.Run does.
        /// </summary>
        public static void Run(BattleScene scene, int maxFrames = 100000)
        {
            if (!scene.IsStart)
            {
                scene.Start();
            }
            // The loop needs both IsOver and a result. The maxFrames cap ends the loop even if a
            // scene never finishes.
            while ((!scene.IsOver || scene.Result == BattleDef.ECampType.none) && scene.Frame < maxFrames)
            {
                scene.Update();
            }
        }

        /// <summary>
        /// A role term as the server sends it (read by BattleRoleData.Init(ErlArray)).
        /// </summary>
        public static ErlArray RoleTerm(int sid, long uid, int camp, int position, int hp, int maxHp = 5000, int anger = 0, string[] perpetualBuffers = null, int normalSkill = 1, int angerSkill = 11)
        {
            // Positions are sent 1-based, twice: position 0 is sent as 1. The name is "r" followed
            // by the uid, and the skill list ends with a [0, 0] pair.
            return new ErlArray(new ErlString("role"), new ErlInt(sid), new ErlLong(uid), new ErlString("r" + uid), new ErlInt(camp),
                new ErlInt(position + 1), new ErlInt(position + 1), new ErlInt(maxHp), new ErlInt(hp),
                new ErlInt(1000), new ErlInt(1000), new ErlInt(400), new ErlInt(300), new ErlInt(9500), new ErlInt(500), new ErlInt(1500), new ErlInt(500),
                new ErlInt(anger), new ErlInt(100), new ErlInt(150),
                new ErlArray((perpetualBuffers ?? new string[0]).Select(b => (ErlType)new ErlString(b)).ToArray()),
                new ErlArray(new ErlArray(new ErlInt(BattleRoleData.EXTEND_ATTACKRATE_ID), new ErlInt(0))),
                new ErlArray(new ErlArray(new ErlInt(normalSkill), new ErlInt(1)), new ErlArray(new ErlInt(angerSkill), new ErlInt(1)), new ErlArray(new ErlInt(0), new ErlInt(0))));
        }

        /// <summary>
        /// Adds a rage skill (id skillId) whose one use-buffer effect puts the given buffers on
        /// the targets the chooser picks.
        /// </summary>
        public static void AddBufferSkill(string skillId, string chooseTargetId, string bufferIds)
        {
            BattleScene.InitSystemWeb(new[]
            {
                new[] { "UseBufferEffectConfig", "id\tspreadId\tchooseTargetId\thurtType\tframe\tsuccessProb\tbufferIds\n9" + skillId + "\t1\t" + chooseTargetId + "\teHurt_Magic\t6\t10000\t" + bufferIds + "\n" },
                new[] { "BattleSkillConfig", "id\ttype\teffectIds\n" + skillId + "\teAnger\t9" + skillId + "\n" },
            });
        }

        /// <summary>
        /// Records each skill use as "round:uid:skill".
        /// </summary>
        public static List<string> RecordSkills(BattleScene scene)
        {
            List<string> used = new List<string>();
            // The round is read when the event fires, so each entry names the round in which the
            // skill was used.
            scene.AddEventListener(BattleEventDef.ESceneEvent.eScene_UseSkill, args => used.Add(scene.CurrentRound + ":" + ((BattleRole)args[1]).Uid + ":" + ((BattleSkill)args[2]).ID));
            return used;
        }

        public static void RunFrames(BattleScene scene, int frames)
        {
            // This runs a fixed number of frames and does not stop when the battle ends.
            for (int i = 0; i < frames; i++)
            {
                scene.Update();
            }
        }
    }
}
