/*
 * Loads two tab-separated tables with BattleScene.InitSystem and reads rows back by id through
 * Config.get. It then adds a row with InitSystemWeb and clears all with RemoveConfig. It clears
 * first so rows loaded by other tests don't count.
 */
using BattleSystem;
using Xunit;

namespace BattleSystem.Tests
{
    public class ConfigTests
    {
        [Fact]
        public void TablesBecomeTypedRowsAddedToAndRemoved()
        {
            BattleScene.RemoveConfig();
            // A first row names the columns. An enum cell takes a name or a number (3 reads as
            // Column), "1" reads as true, commas split arrays and semicolons split nested float
            // arrays. \r\n and a trailing blank line are accepted, and an empty cell gives null.
            BattleScene.InitSystem(new[]
            {
                new[] { "MoveToTargetConfig", "id\tmoveToTargetType\tmovePostionType\tframe\tanimation\teffectIndexs\tisBlur\n"
                    + "7\teMoveToTarget_Line\t3\t12\trun\t1,2,3\t1\n\n" },
                new[] { "BattleRoleConfig", "id\tdeathTime\thurtPostion1\thurtPostion2\tAIconfigID\r\n"
                    + "9\t1.5\t0,1,0.5\t0,0,1;0,0,1.5\t\r\n" },
            });

            MoveToTargetConfig move = Config.get<MoveToTargetConfig>("7");
            Assert.Equal(BattleDef.EMoveToTargetType.eMoveToTarget_Line, move.moveToTargetType);
            Assert.Equal(BattleDef.EMovePostionType.eMovePostionType_Column, move.movePostionType);
            Assert.Equal(12, move.frame);
            Assert.Equal("run", move.animation);
            Assert.Equal(new[] { 1, 2, 3 }, move.effectIndexs);
            Assert.True(move.isBlur);
            BattleRoleConfig role = Config.get<BattleRoleConfig>("9");
            Assert.Equal(1.5f, role.deathTime);
            Assert.Equal(new[] { 0f, 1f, 0.5f }, role.hurtPostion1);
            Assert.Equal(new[] { 0f, 0f, 1.5f }, role.hurtPostion2[1]);
            Assert.Null(role.AIconfigID);
            Assert.Null(Config.get<BattleRoleConfig>("8"));

            // The added table has only id and frame columns, and row 7 from before stays.
            BattleScene.InitSystemWeb(new[] { new[] { "MoveToTargetConfig", "id\tframe\n8\t20\n" } });
            Assert.Equal(20, Config.get<MoveToTargetConfig>("8").frame);
            Assert.Equal(12, Config.get<MoveToTargetConfig>("7").frame);

            BattleScene.RemoveConfig();
            Assert.Null(Config.get<MoveToTargetConfig>("7"));
            Assert.Null(Config.get<BattleRoleConfig>("9"));
        }
    }
}
