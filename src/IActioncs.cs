/*
 * Contract for an action: Init hands it a scene and role, then Action runs it with no arguments.
 */
using System;


namespace BattleSystem
{   
    public interface IActioncs
    {
        void Action();

        void Init(BattleScene scene,BattleRole role);
    }
}
