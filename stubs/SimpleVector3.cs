// Stand-in for the framework's plain 3D vector (FFramework SimpleVector3).
public struct SimpleVector3
{
    public float x;
    public float y;
    public float z;

    public static readonly SimpleVector3 zero = new SimpleVector3(0, 0, 0);

    public SimpleVector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static SimpleVector3 FloatToSimpleVector3(float[] values)
    {
        return new SimpleVector3(values[0], values[1], values[2]);
    }

    public static SimpleVector3 operator +(SimpleVector3 a, SimpleVector3 b)
    {
        return new SimpleVector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static SimpleVector3 operator -(SimpleVector3 a, SimpleVector3 b)
    {
        return new SimpleVector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static SimpleVector3 operator /(SimpleVector3 a, float d)
    {
        return new SimpleVector3(a.x / d, a.y / d, a.z / d);
    }
}
