/*
 * Base state whose hooks are empty until a subclass overrides them. SceneFSMController sets entity
 * and stateName when a state is registered, calls OnStart with the given parameter, forwards its
 * ticks to OnUpdate, and calls OnDestroy when leaving the state.
 */
namespace Client.Framework.Scene
{
    /// <summary>シーンの状態の基底クラスです。OnStart・OnUpdate・OnDestroy・OnTouchedを派生クラスで実装します。</summary>
    public class FSMState<T>
    {
        /// <summary>状態を持つシーン</summary>
        public T entity { get; set; }

        /// <summary>登録名</summary>
        public string stateName { get; set; }

        public virtual void OnStart(object param)
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnTouched(int type, int value)
        {
        }
    }
}
