using System.Linq;
using BattleSystem;

namespace BattleSystem.Tests
{
    /// <summary>
    /// Builds server messages in the layouts the battle data classes read.
    /// </summary>
    static class Messages
    {
        public static ErlArray Roles(int camp, int count, int hp, long uidBase, int anger = 0)
        {
            return new ErlArray(Enumerable.Range(0, count).Select(i => (ErlType)TestData.RoleTerm(camp == 1 ? 1001 : 2001, uidBase + i, camp, i, hp, hp, anger)).ToArray());
        }

        public static ErlArray Ghosts(params string[] uids)
        {
            return new ErlArray(uids.Select(uid => (ErlType)new ErlArray(new ErlString(uid), new ErlInt(701), new ErlInt(1), new ErlInt(0))).ToArray());
        }

        /// <summary>
        /// Container fields: [team name,] user level, fight score, roles[, ghosts].
        /// </summary>
        public static ErlType[] Container(ErlArray roles, bool teamName, bool ghosts)
        {
            ErlType[] fields = { new ErlInt(10), new ErlInt(1000), roles };
            if (teamName)
            {
                fields = new ErlType[] { new ErlString("team") }.Concat(fields).ToArray();
            }
            if (ghosts)
            {
                fields = fields.Concat(new ErlType[] { Ghosts() }).ToArray();
            }
            return fields;
        }

        /// <summary>
        /// A scene: type, max round, formation, direction[, appear type], seed, then its container.
        /// </summary>
        public static ErlArray Scene(ErlType[] container, bool appearType, int seed, int maxRound = 20)
        {
            ErlType[] head = { new ErlInt(0), new ErlInt(maxRound), new ErlInt(1), new ErlInt(1) };
            if (appearType)
            {
                head = head.Concat(new ErlType[] { new ErlInt(0) }).ToArray();
            }
            return new ErlArray(head.Concat(new ErlType[] { new ErlInt(seed) }).Concat(container).ToArray());
        }

        public static ErlArray Stars(params string[] ids)
        {
            return new ErlArray(ids.Select(id => (ErlType)new ErlString(id)).ToArray());
        }

        /// <summary>
        /// Recorded commands in the layout BattleData.InitOrders reads: for each kind (auto, rage,
        /// spirit, transformation) the scene count, then per scene the command count and commands.
        /// </summary>
        public static ByteBuffer Orders(params System.Collections.IEnumerable[][] kinds)
        {
            ByteBuffer buffer = new ByteBuffer();
            for (int k = 0; k < 4; k++)
            {
                System.Collections.IEnumerable[] scenes = k < kinds.Length ? kinds[k] : new System.Collections.IEnumerable[0];
                buffer.writeInt(scenes.Length);
                foreach (System.Collections.IEnumerable commands in scenes)
                {
                    BattleCmd[] list = commands.Cast<BattleCmd>().ToArray();
                    buffer.writeInt(list.Length);
                    foreach (BattleCmd command in list)
                    {
                        command.BytesWrite(buffer);
                    }
                }
            }
            return buffer;
        }
    }
}
