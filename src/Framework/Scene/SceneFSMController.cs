/*
 * Small state machine for an owner of type T. States are registered under names, ChangeState ends
 * the current state and starts the named one, and OnUpdate forwards ticks to the current state.
 */
using System.Collections.Generic;

namespace Client.Framework.Scene
{
    /// <summary>名前で登録した状態を切り替えます。</summary>
    public class SceneFSMController<T>
    {
        private T entity;
        private Dictionary<string, FSMState<T>> states = new Dictionary<string, FSMState<T>>();

        /// <summary>現在の状態</summary>
        public FSMState<T> CurrentState { get; private set; }

        public SceneFSMController(T entity)
        {
            this.entity = entity;
        }

        public void RegisterState(string name, FSMState<T> state)
        {
            state.entity = this.entity;
            state.stateName = name;
            // A second registration under the same name replaces the first.
            this.states[name] = state;
        }

        /// <summary>現在の状態を終了し、nameの状態をparam付きで開始します。</summary>
        public void ChangeState(string name, object param = null)
        {
            if (this.CurrentState != null)
            {
                // The old state's OnDestroy runs before the new state's OnStart. Changing to the
                // current name restarts that state, and the name must already be registered.
                this.CurrentState.OnDestroy();
            }
            this.CurrentState = this.states[name];
            this.CurrentState.OnStart(param);
        }

        public void OnUpdate()
        {
            // Before the first ChangeState there is no current state, and ticks are ignored.
            if (this.CurrentState != null)
            {
                this.CurrentState.OnUpdate();
            }
        }
    }
}
