/*
 * Action whose role data array is sized to the configured summon ids; Action passes each entry, in
 * order, to the scene bound by Init.
 */
using System;

namespace BattleSystem
{
    public class SummonAction : IActioncs
    {
        BattleScene _scene;
        AIActionSummonConfig _config;
        BattleRoleData[] _summonRole;
        public SummonAction(AIActionSummonConfig config)
        {
            _config = config;
            _summonRole = new BattleRoleData[_config.summonRoleId.Length];
        }

        public void Init(BattleScene scene, BattleRole role)
        {
            _scene = scene;
        }

        public void Action()
        {
            for (int i = 0; i < _summonRole.Length; i++)
            {
                _scene.AddRoleByAI(_summonRole[i]);
            }
        }
    }
}
