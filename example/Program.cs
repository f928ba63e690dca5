// The library's example: loads the sample config tables, plays one battle between two teams of
// three and prints how it went.
using System;
using System.IO;
using System.Linq;
using BattleSystem;

class Program
{
    /// <summary>
    /// Builds one fighter. Only its ids, camp, slot, hp, attack and two skill ids vary; hp and
    /// attack are each passed twice, and every other Init argument is the same fixed value for all
    /// six fighters.
    /// </summary>
    static BattleRoleData Fighter(string sid, string uid, BattleDef.ECampType camp, int position, int hp, int attack, int normalSkill, int angerSkill)
    {
        BattleRoleData data = new BattleRoleData();
        data.Init(sid, uid, camp, hp, hp, attack, attack, 400, 300, 9500, 500, 1500, 500,
            normalSkill, 1, angerSkill, 1, 0, 0, 0, 100, 150, position);
        return data;
    }

    static void Main()
    {
        string folder = Path.Combine(AppContext.BaseDirectory, "config");
        // Each .txt file in the config folder beside the executable is passed on as a pair: its
        // name without extension, then its whole text.
        BattleScene.InitSystem(Directory.GetFiles(folder, "*.txt")
            .Select(f => new[] { Path.GetFileNameWithoutExtension(f), File.ReadAllText(f) }).ToArray());

        // Uids are distinct across both teams, while sids repeat: two attackers and one defender
        // share sid 1002.
        BattleRoleData[] attackers =
        {
            Fighter("1001", "11", BattleDef.ECampType.eCampType_Attack, 0, 5000, 1000, 1, 11),
            Fighter("1002", "12", BattleDef.ECampType.eCampType_Attack, 1, 4000, 1100, 2, 12),
            Fighter("1002", "13", BattleDef.ECampType.eCampType_Attack, 4, 4000, 1100, 2, 12),
        };
        BattleRoleData[] defenders =
        {
            Fighter("2001", "21", BattleDef.ECampType.eCampType_Defense, 0, 6000, 900, 1, 11),
            Fighter("2001", "22", BattleDef.ECampType.eCampType_Defense, 2, 5000, 950, 1, 11),
            Fighter("1002", "23", BattleDef.ECampType.eCampType_Defense, 3, 4000, 1000, 2, 12),
        };

        // Neither side has ghosts, and the formation is chosen by its number, 1.
        BattleScene scene = new BattleScene(attackers, new GhostData[0], defenders, new GhostData[0],
            BattleDef.EBattleDataType.Mission, BattleDef.EBattleSceneType.None, 3000, 3000, 12345, 20,
            (BattleDef.EFormationType)1, BattleDef.EFormationDirection.left);
        scene.Start();
        // Updating stops only once the scene reports it is over and a winning camp has been set.
        while (!scene.IsOver || scene.Result == BattleDef.ECampType.none)
        {
            scene.Update();
        }

        Console.WriteLine("winner: " + scene.Result + ", rounds: " + scene.CurrentRound + ", frames: " + scene.Frame);
        Console.WriteLine("attack damage: " + scene.GetCampHurt(BattleDef.ECampType.eCampType_Attack)
            + ", defense damage: " + scene.GetCampHurt(BattleDef.ECampType.eCampType_Defense));
        // Lists every attacker, then every defender, each with hp over max hp and current rage.
        foreach (BattleRole role in scene.AllAttacker.Concat(scene.AllDefenser))
        {
            Console.WriteLine(role.CampType + " " + role.Uid + ": hp " + role.HP + "/" + role.MaxHP + ", rage " + role.GetAnger());
        }
    }
}
