/*
 * Builds a role's AI from configuration as ordered groups of child AIs. On each CheckAI call,
 * every remaining group can fire at most one child. A group whose child fires is dropped, so each
 * group acts at most once for this instance.
 */
using System.Collections.Generic;

namespace BattleSystem
{
    /// <summary>
    /// 角色AI
    /// </summary>
    public class BattleRoleAI
    {
        /// <summary>
        /// Outer order is the group order CheckAI uses. A child's queue value fixes its group
        /// index, while a queue -1 child gets a group appended at the current end. E.g. a queue -1
        /// child followed by a queue 0 child share group 0, since the first already occupies index
        /// 0.
        /// </summary>
        private List<List<BattleRoleChildAI>> _childAIs;
        private BattleRoleAIConfig _config;

        /// <summary>
        /// Child AIs with queue -1 each get their own group. Others join the group at their queue
        /// index; the list is padded with empty groups up to that index.
        /// </summary>
        public BattleRoleAI(string id, BattleScene scene, BattleRole role)
        {
            _config = Config.get<BattleRoleAIConfig>(id);
            _childAIs = new List<List<BattleRoleChildAI>>();
            BattleRoleChildAIConfig childAIConfig = null;
            BattleRoleChildAI childAI = null;
            for (int i = 0; i < _config.childids.Length; i++)
            {
                childAIConfig = Config.get<BattleRoleChildAIConfig>(_config.childids[i]);
                if (childAIConfig.queue != -1)
                {
                    while (_childAIs.Count <= childAIConfig.queue)
                    {
                        _childAIs.Add(new List<BattleRoleChildAI>());
                    }
                    if (_childAIs[childAIConfig.queue] == null)
                    {
                        _childAIs[childAIConfig.queue] = new List<BattleRoleChildAI>();
                    }
                    childAI = childAIConfig.GetNewChildAI();
                    childAI.Init(scene, role);
                    _childAIs[childAIConfig.queue].Add(childAI);
                    continue;
                }
                else
                {
                    childAI = childAIConfig.GetNewChildAI();
                    childAI.Init(scene, role);
                    _childAIs.Add(new List<BattleRoleChildAI>() { childAI });
                }

            }
            // Each group is ordered by Priority with FUtils.BubbleSort before any CheckAI call,
            // which sets the order its children are tried in.
            for (int i = 0; i < _childAIs.Count; i++)
            {
                FUtils.BubbleSort(_childAIs[i], (BattleRoleChildAI a, BattleRoleChildAI b) =>
                {
                    return a.Priority > b.Priority;
                });
            }
        }

        /// <summary>
        /// Tries groups in order and, within each group, children in sorted order. The first child
        /// whose Run returns true removes its group, so one call can fire a child in several
        /// groups. Empty padding groups never fire and are never removed. Returns true if any group
        /// fired.
        /// </summary>
        public bool CheckAI()
        {
            bool ret = false;

            for (int i = 0; i < _childAIs.Count; i++)
            {
                for (int j = 0; j < _childAIs[i].Count; j++)
                {
                    if (_childAIs[i][j].Run())
                    {
                        ret = true;
                        _childAIs.RemoveAt(i);
                        // Stepping back keeps the group that shifts into index i from being
                        // skipped; e.g. removing group 0 of three makes the old group 1 the next
                        // one checked.
                        i--;
                        break;
                    }
                }
            }

            return ret;
        }
    }
}
