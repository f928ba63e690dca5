using System;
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
            string folder = Path.Combine(AppContext.BaseDirectory, "config");
            BattleScene.RemoveConfig();
            BattleScene.InitSystem(Directory.GetFiles(folder, "*.txt")
                .Select(f => new[] { Path.GetFileNameWithoutExtension(f), File.ReadAllText(f) }).ToArray());
        }

        public static BattleRoleData Fighter(string uid, BattleDef.ECampType camp, int position, int hp = 5000, int anger = 0, string sid = "1001", int normalSkill = 1, int angerSkill = 11)
        {
            BattleRoleData data = new BattleRoleData();
            data.Init(sid, uid, camp, hp, hp, 1000, 1000, 400, 300, 9500, 500, 1500, 500,
                normalSkill, 1, angerSkill, 1, 0, 0, anger, 100, 150, position);
            return data;
        }

        public static BattleRoleData[] Team(BattleDef.ECampType camp, int count, int hp = 5000)
        {
            return Enumerable.Range(0, count).Select(i => Fighter((camp == BattleDef.ECampType.eCampType_Attack ? "a" : "d") + i, camp, i, hp)).ToArray();
        }

        public static BattleScene Scene(BattleRoleData[] attackers, BattleRoleData[] defenders, int seed = 7, int maxRound = 20, GhostData[] attackGhosts = null, GhostData[] defenseGhosts = null)
        {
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
            while ((!scene.IsOver || scene.Result == BattleDef.ECampType.none) && scene.Frame < maxFrames)
            {
                scene.Update();
            }
        }

        public static void RunFrames(BattleScene scene, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                scene.Update();
            }
        }
    }
}
