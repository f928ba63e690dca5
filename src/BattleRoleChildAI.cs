/*
 * Pairs a chain of conditions with a list of actions, both built from configuration ids. Init
 * binds both to a scene and role, and Run fires every action when the chain passes.
 */
using System;

namespace BattleSystem
{
    public class BattleRoleChildAI
    {
        BattleRoleChildAIConfig _config;
        /// <summary>
        /// Head of the condition chain, which is the last configured condition; each links to the
        /// one configured before it, so checks run from last to first.
        /// </summary>
        Condition _condition;
        IActioncs[] _actions;

        public int Priority
        {
            get
            {
                return _config.priority;
            }
        }

        /// <summary>
        /// An empty condition list leaves _condition null, and actions are built in configured
        /// order.
        /// </summary>
        public BattleRoleChildAI(BattleRoleChildAIConfig config)
        {
            _config = config;
            Condition lastCondition = null;
            for (int i = 0; i < _config.conditions.Length; i++)
            {
                _condition = Config.get<BattleRoleAIConditionConfig>(_config.conditions[i]).get();
                _condition.SetCondition(lastCondition);
                lastCondition = _condition;
            }

            _actions = new IActioncs[_config.actions.Length];
            for (int i = 0; i < _config.actions.Length; i++)
            {
                _actions[i] = Config.get<BattleRoleAIActionConfig>(_config.actions[i]).get();
            }
        }

        public void Init(BattleScene scene, BattleRole role)
        {
            // Binding the head binds the whole chain, since SetBattleScene recurses through it.
            if (_condition != null)
            {
                _condition.SetBattleScene(scene, role);
            }
            for (int i = 0; i < _config.actions.Length; i++)
            {
                _actions[i].Init(scene, role);
            }
        }

        /// <summary>
        /// All actions run, in configured order, only when the whole condition chain passes (an
        /// empty chain passes); a true result lets the owning group remove this child.
        /// </summary>
        public bool Run()
        {
            if (_condition == null || _condition.Check())
            {
                for (int i = 0; i < _actions.Length; i++)
                {
                    _actions[i].Action();
                }
                return true;
            }
            return false;
        }

    }
}
