/*
 * Replays server records on the client. AddAction queues SynchroData. UpdateAction, given the
 * current frame, applies at most one due record per call and walks the queue with
 * nextSynchroDataIndex. SynchroAction turns each player entry into calls to the three constructor
 * callbacks. SetPlaySpeed and GetLastFrame scale by SERVER_FRAME_TO_CLIENT_FRAME. Clear resets the
 * queue, index and speed, and nulls the callbacks.
 */
using System;
using System.Collections.Generic;

namespace BattleSystem
{
    public class Synchro
    {
        /// <summary>
        /// Applied records stay in the list, and this index marks the first record not yet applied.
        /// </summary>
        private int nextSynchroDataIndex = 0;

        /// <summary>
        /// The ghost callback receives a player's ghost uid; the anger and shape-change callbacks
        /// receive a role uid.
        /// </summary>
        private Action<string> AddGhostBattleSkill;
        private Action<string> AddShapeChangeSkill;
        private Action<string> AddAngerSkill;

        private List<SynchroData> _synchroDatas = new List<SynchroData>();

        public Synchro( Action<string> _AddGhostBattleSkill, Action<string> _AddAngerSkill, Action<string> _AddShapeChangeSkill)
        {
            AddGhostBattleSkill = _AddGhostBattleSkill;
            AddAngerSkill = _AddAngerSkill;
            AddShapeChangeSkill = _AddShapeChangeSkill;
        }

        /// <summary>
        /// 得到最后数据发生帧数
        /// </summary>
        /// <returns></returns>
        public int GetLastFrame()
        {
            if (_synchroDatas.Count > 0)
            {
                // Uses integer division: a last record at frame 23 gives 23 / 5 = 4, and an empty
                // queue gives 0.
                return (_synchroDatas[_synchroDatas.Count - 1].Frame / SynchroData.SERVER_FRAME_TO_CLIENT_FRAME);
            }

            return 0;
        }

        /// <summary>
        /// 更新帧数
        /// </summary>
        /// <param name="_frame"></param>
        public bool UpdateAction(int _frame)
        {
            // Returns true while any record is unapplied, even when the next one is not yet due.
            // It returns false only after every queued record has been applied.
            if (_synchroDatas.Count > nextSynchroDataIndex)
            {
                SynchroData data = _synchroDatas[nextSynchroDataIndex];

                //判断是否读取新数据
                if (_frame >= data.Frame)
                {
                    // Only one record is applied per call, so several records that fall due at
                    // once are spread over consecutive calls. The index moves before the callbacks
                    // run.
                    nextSynchroDataIndex += 1;
                    SynchroAction(data);
                }
                return true;
            }
            return false;
        }

        private int _playSpeed = 1;
        public int PlaySpeed
        {
            get { return _playSpeed; }
        }

        /// <summary>
        /// 客户端自适应服务器播放速度
        /// </summary>
        /// <param name="_frame"></param>
        public void SetPlaySpeed(int _frame)
        {
            _playSpeed = 1;
            // For example, with the newest record at 40 and _frame 30, the test 40 > 35 holds and
            // the speed is (40 − 30) / 5 = 2. At _frame 10 it is 30 / 5 = 6, which is the cap. At
            // _frame 36 the test fails and the speed stays 1.
            if (_synchroDatas != null && _synchroDatas.Count > 0 && (_synchroDatas[_synchroDatas.Count - 1].Frame) > _frame + SynchroData.SERVER_FRAME_TO_CLIENT_FRAME)
            {
                _playSpeed = Math.Min((_synchroDatas[_synchroDatas.Count - 1].Frame - _frame) / SynchroData.SERVER_FRAME_TO_CLIENT_FRAME, 6);
                if (_playSpeed == 0)
                {
                    _playSpeed = 1;
                }
            }
        }

        public void Clear()
        {
            _synchroDatas.Clear();
            AddGhostBattleSkill = null;
            AddAngerSkill = null;
            AddShapeChangeSkill = null;

            _playSpeed = 1;
            nextSynchroDataIndex = 0;
        }

        public void AddAction(SynchroData data)
        {
            // Nothing is sorted here. UpdateAction checks only the next record's frame, so records
            // must arrive in ascending frame order, or an early frame waits behind a later one.
            _synchroDatas.Add(data);
        }

        public void SynchroAction(SynchroData _data)
        {
            SynchroPlayerData playerData = null;
            for (int i = 0; i < _data.PlayerDatas.Count; i++)
            {
                playerData = _data.PlayerDatas[i];
                if (playerData != null)
                {
                    //是否使用怒气技能
                    switch (playerData.Deposit)
                    {
                        // Only players with Deposit None go further. For Deposit, NoDeposit or an
                        // undefined value, continue moves to the next player, so none of that
                        // player's skills fire.
                        case SynchroPlayerData.eDeposit.None:
                            {
                                break;
                            }
                        case SynchroPlayerData.eDeposit.Deposit:
                            {
                                continue;
                            }
                        case SynchroPlayerData.eDeposit.NoDeposit:
                            {
                                continue;
                            }
                        default:
                            {
                                continue;
                            }
                    }

                    //是否使用武魂
                    if (string.IsNullOrEmpty(playerData.UseGhostUid) == false)
                    {
                        AddGhostBattleSkill(playerData.UseGhostUid);
                    }

                    //是否不同角色触发怒气技能和改变形态技能
                    if (playerData.RoleDatas != null)
                    {
                        for (int j = 0; j < playerData.RoleDatas.Count; j++)
                        {
                            //使用怒气技能/形态技能
                            switch (playerData.RoleDatas[j].SkillType)
                            {
                                case SynchroRoleData.eSkillType.AngerSkill:
                                    {
                                        AddAngerSkill(playerData.RoleDatas[j].Uid);
                                        break;
                                    }
                                case SynchroRoleData.eSkillType.ChangeShapeSkill:
                                    {
                                        AddShapeChangeSkill(playerData.RoleDatas[j].Uid);
                                        break;
                                    }
                                // All fires the anger callback, then the shape-change callback,
                                // for the same role. An undefined skill type matches no case and
                                // fires nothing.
                                case SynchroRoleData.eSkillType.All:
                                    {
                                        AddAngerSkill(playerData.RoleDatas[j].Uid);
                                        AddShapeChangeSkill(playerData.RoleDatas[j].Uid);
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
        }
    }
}
