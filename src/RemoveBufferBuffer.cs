/*
 * When its configured use time arrives, this buffer calls RemoveBuffer on the role it sits on,
 * passing the buffer/debuffer type named in its config.
 */
namespace BattleSystem
{
    /// <summary>
    /// 移除Buffer。
    /// </summary>
    public class RemoveBufferBuffer : Buffer
    {
        public RemoveBufferBuffer(BattleSkill skill, BufferConfig config) : base(skill, config)
        {

        }

        public override void UseBuffer(BattleScene battleScene, BattleDef.EBufferUseTimeType useTimeType, BattleSkill battleSkill, BattleRole attacker = null, BattleRole defenser = null)
        {
            base.UseBuffer(battleScene, useTimeType, battleSkill, attacker, defenser);

            RemoveBufferBufferConfig config = _config as RemoveBufferBufferConfig;
            // Base handling runs on every call, but the removal happens only at the configured use
            // time.
            if (_config.useTimeType == useTimeType)
            {
                _targetRole.RemoveBuffer(config.bufferDebufferType);
            }
        }
    }
}
