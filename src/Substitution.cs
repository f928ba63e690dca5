/*
 * Tracks one role standing in for the role with the substituted uid. Each Update takes one from a
 * countdown that starts at FRAME, and CheckRemove turns true once the countdown reaches zero.
 */
namespace BattleSystem
{
    /// <summary>
    /// 替身状态
    /// </summary>
    public class Substitution
    {
        /// <summary>
        /// FRAME is static and writable, and it is read only in the constructor, so changing it
        /// affects only substitutions created afterward.
        /// </summary>
        public static int FRAME = 60;
        public int MultiIndex; 

        private int _currentFrame;
        private BattleRole _role;
        public BattleRole Role { get { return _role; } }
        private string _subedUid;
        public string SubedUid
        {
            get { return _subedUid; }
        }

        public Substitution(BattleRole role,string uid)
        {
            _role = role;
            _currentFrame = FRAME;
            _subedUid = uid;
        }

        public void Update()
        {
            _currentFrame--;
        }

        public bool CheckRemove()
        {
            return _currentFrame <= 0;
        }
    }
}
