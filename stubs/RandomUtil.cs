// Stand-in for the framework's seeded random source (FFramework RandomUtil/Random1Util): a small
// linear congruential generator of its own, so a seed gives the same sequence on every machine.
public class RandomUtil
{
    protected uint _state;

    /// <summary>
    /// A value from min (inclusive) to max (exclusive).
    /// </summary>
    public int randomValue(int min, int max)
    {
        _state = _state * 1103515245u + 12345u;
        if (max <= min)
        {
            return min;
        }
        return min + (int)((_state >> 8) % (uint)(max - min));
    }
}

public class Random1Util : RandomUtil
{
    public Random1Util(int seed)
    {
        _state = (uint)seed;
    }
}
