namespace BattleSystem
{
    /// <summary>
    /// 鬼仆攻击效果配置数据: its damage comes from the ghost values.
    /// </summary>
    public class GhostAttackEffectConfig : BulletEffectConfig
    {
        protected override NormalEffect NewEffect()
        {
            return new GhostAttackEffect();
        }
    }
}
