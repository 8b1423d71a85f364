namespace Melvezo
{
    /// <summary> Refactoring된 Fsm을 위한 Part 객체(믹스인역할을 하는 부분) </summary>
    /// <remarks>
    /// 매 Fsm 함수 호출을 위해서 문맥 정보(일반적으로 Fsm을 사용하는 주체의
    /// 레퍼런스)를 인수로 넘기면 성능이 저하된다. 그래서 이 정보를 미리 객체
    /// 저장해두고 상태 코드에서 확인할 필요가 있다. 하지만 전체 프로그램에서
    /// 해당 FSM을 단 하나만 사용한다고 확신하지 않는 한 Singleton을 사용
    /// 할 수 없다. 왜냐하면 Singleton 인스턴스에 문맥 정보를 저장하기 때문이다.
    /// 
    /// 그래서 FSM을 직접 구현하지 않고 다른 객체에 이 기능을 심어주기 위해
    /// Part 객체가 필요하다. Part는 PartialClass 컨셉에 가까운 기능을 한다.
    /// </remarks>
    public abstract class FormalFSMPartBase : FSMPartBase, IResettableEntity
    {
        protected FormalFSMPartBase()
        {
        }

        /// <summary>
        /// Cleanup runs first, so calling Setup again starts from a clean part instead of adding a
        /// second registration.
        /// </summary>
        public void Setup()
        {
            Cleanup();

            // Injection happens before OnSetup so the override can already use injected members.
            EntitySystem.Inject(this);
            // On failure the steps are undone in reverse order and the part is never registered;
            // IsInitialized is not set here.
            if ( !OnSetup() )
            {
                OnCleanup();
                EntitySystem.Uninject(this);
                return;
            }

            EntitySystem.Register(this);
            IsInitialized = true;
        }

        public abstract void SetContext(object context);
        protected abstract bool OnSetup();
    }

    /// <summary> Refactoring된 Fsm을 위한 Part 객체(믹스인역할을 하는 부분) </summary>
    /// <remarks>
    /// 매 Fsm 함수 호출을 위해서 문맥 정보(일반적으로 Fsm을 사용하는 주체의
    /// 레퍼런스)를 인수로 넘기면 성능이 저하된다. 그래서 이 정보를 미리 객체
    /// 저장해두고 상태 코드에서 확인할 필요가 있다. 하지만 전체 프로그램에서
    /// 해당 FSM을 단 하나만 사용한다고 확신하지 않는 한 Singleton을 사용
    /// 할 수 없다. 왜냐하면 Singleton 인스턴스에 문맥 정보를 저장하기 때문이다.
    /// 
    /// 그래서 FSM을 직접 구현하지 않고 다른 객체에 이 기능을 심어주기 위해
    /// Part 객체가 필요하다. Part는 PartialClass 컨셉에 가까운 기능을 한다.
    /// </remarks>
    public abstract class FormalFSMPart<TContext> : FormalFSMPartBase
        where TContext : class
    {
        protected FormalFSMPart()
        {
        }

        public TContext Context { get; protected set; }

        /// <summary>
        /// The cast uses 'as', so a context of another type leaves Context null instead of
        /// throwing.
        /// </summary>
        public override void SetContext(object context)
        {
            Context = context as TContext;
        }
    }
}
