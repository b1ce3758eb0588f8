/*
 * Base state for actor state machines, with OnStart, OnUpdate and OnDestroy hooks that receive the
 * owning actor, plus optional logging. Subclasses override the hooks they need.
 */
namespace Client.Framework.Actor
{
    public class BaseFSM
    {
        public string key { get; set; }
	
        /// <summary>
        /// The runtime type name, so each subclass logs under its own name.
        /// </summary>
        public string className { get { return GetType().Name; } }
        /// <summary>
        /// Off by default; a subclass sets it to have OnStart log the actor ID and state name.
        /// </summary>
        protected bool stateLog;
        protected bool logging = true;

        // State開始のタイミングで呼ばれる
        public virtual void OnStart(Base3DActor self)
        {
            if (stateLog)
            {
                // Logging needs both flags: stateLog here and logging inside Log.
                Log(string.Format("{0} : {1}", self.uniqId, this.className));
            }
        }

        // State持続中はUpdateで呼ばれる
        public virtual void OnUpdate(Base3DActor self)
        {
        }
	
        // Stateが終了するタイミングで呼ばれる
        public virtual void OnDestroy(Base3DActor self)
        {
        }

        // Log出力
        protected virtual void Log(string str)
        {
            if (logging)
            {
                UnityEngine.Debug.Log(str);
            }
        }
    }
}
