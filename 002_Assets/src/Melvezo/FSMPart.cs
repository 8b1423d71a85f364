/*
 * Defines the attribute that marks part fields and the base classes for parts, which reach their
 * machine through the Fsm property. The FSMPart variants take zero to three setup arguments and
 * share one sequence: clean up, inject, run OnSetup, then register and mark initialized only if
 * OnSetup returned true.
 */
using System;
using JetBrains.Annotations;

namespace Melvezo
{
	[AttributeUsage(AttributeTargets.Field)]
	[MeansImplicitUse(ImplicitUseKindFlags.Access | ImplicitUseKindFlags.Assign)]
	public class FSMPartAttribute : PartAttribute
	{
		/// <summary>
		/// The parameterless form passes a null filter to PartAttribute.
		/// </summary>
		public FSMPartAttribute() : this(null)
		{
			// Empty
		}

		public FSMPartAttribute(object filter) : base(filter)
		{
			// Empty
		}
	}

	public abstract class FSMPartBase : EntityBase
	{
		public FSM Fsm { get; set; }

		protected FSMPartBase()
		{
			// Empty
		}
	}

	public abstract class FSMPart: FSMPartBase, IResettableEntity, IResettableEntityBase, IEntityBase
	{
		protected FSMPart()
		{
			// Empty
		}

		public void Setup()
		{
			// Cleanup runs first, so Setup can be called again on a part that is already set up.
			Cleanup();
			EntitySystem.Inject(this);

			// On a false return, OnCleanup and Uninject undo the work, and the part is neither
			// registered nor marked initialized.
			if (OnSetup() == false)
			{
				OnCleanup();
				EntitySystem.Uninject(this);
				return;
			}

			EntitySystem.Register(this);
			IsInitialized = true;
		}

		protected abstract bool OnSetup();
	}

	public abstract class FSMPart<T1>: FSMPartBase, IResettableEntity<T1>, IResettableEntityBase, IEntityBase
	{
		protected FSMPart()
		{
			// Empty
		}

		/// <summary>
		/// Same sequence as the parameterless Setup, with the arguments passed on to OnSetup.
		/// </summary>
		public void Setup(T1 arg1)
		{ 
			Cleanup();
			EntitySystem.Inject(this);
			
			if (OnSetup(arg1) == false)
			{
				OnCleanup();
				EntitySystem.Uninject(this);
				return;
			}

			EntitySystem.Register(this);
			IsInitialized = true;
		}

		protected abstract bool OnSetup(T1 arg1);
	}

	public abstract class FSMPart<T1, T2>: FSMPartBase, IResettableEntity<T1, T2>, IResettableEntityBase, IEntityBase
	{
		protected FSMPart()
		{
			// Empty
		}

		public void Setup(T1 arg1, T2 arg2)
		{ 
			Cleanup();
			EntitySystem.Inject(this);
			
			if (OnSetup(arg1, arg2) == false)
			{
				OnCleanup();
				EntitySystem.Uninject(this);
				return;
			}

			EntitySystem.Register(this);
			IsInitialized = true;
		}

		protected abstract bool OnSetup(T1 arg1, T2 arg2);
	}

	public abstract class FSMPart<T1, T2, T3>: FSMPartBase, IResettableEntity<T1, T2, T3>, IResettableEntityBase, IEntityBase
	{
		protected FSMPart()
		{
			// Empty
		}

		public void Setup(T1 arg1, T2 arg2, T3 arg3)
		{ 
			Cleanup();
			EntitySystem.Inject(this);
			
			if (OnSetup(arg1, arg2, arg3) == false)
			{
				OnCleanup();
				EntitySystem.Uninject(this);
				return;
			}

			EntitySystem.Register(this);
			IsInitialized = true;
		}

		protected abstract bool OnSetup(T1 arg1, T2 arg2, T3 arg3);
	}
}
