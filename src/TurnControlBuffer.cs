/*
 * At the configured use time, rolls a random number against a success chance. On success it builds
 * the control buffer named by its config. That buffer is set up with this buffer's target role and
 * the attacker, then added to the attacker.
 */
namespace BattleSystem
{
    /// <summary>
    /// 施控(诅咒)Buffer。
    /// </summary>
    public class TurnControlBuffer : Buffer
    {
        public TurnControlBuffer(BattleSkill skill, BufferConfig config) : base(skill, config)
        {

        }

        public override void UseBuffer(BattleScene battleScene, BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker = null, BattleRole defenser = null)
        {
            base.UseBuffer(battleScene, useTimeType, battleSkill, attacker, defenser);

            if (_config.useTimeType == useTimeType && attacker!=null)
            {
                int randNum =  battleScene.Random.randomValue(0, BattleCalculate.RANDOM_MAX);
                BattleLog.Debug(("UseBuffer:   index:" + randNum + "    " + battleScene.Frame));
                TurnControlBufferConfig config = _config as TurnControlBufferConfig;
                // The roll succeeds when it is at most successProb, which is on the same scale as
                // RANDOM_MAX.
                if (randNum <= config.successProb)
                {
                    // The control id is looked up as a string key; a missing config or a null
                    // buffer skips the effect.
                    BufferConfig controlBufferConfig = BufferConfig.GetBufferConfig(config.controlId.ToString());
                    if(controlBufferConfig!=null)
                    {
                        Buffer controlBuffer = controlBufferConfig.NewBuffer(battleSkill);
                        if (controlBuffer != null)
                        {
                            controlBuffer.SetRole(_targetRole, attacker);
                            attacker.AddBuffer(controlBuffer);
                        }
                    }
                }
            }
        }
    }
}
