/*
 * Contract for a checkable condition that can be given another condition through SetCondition.
 */
namespace BattleSystem
{
    public interface ICondition
    {
        bool Check();
        void SetCondition(ICondition condition);
    }
}
