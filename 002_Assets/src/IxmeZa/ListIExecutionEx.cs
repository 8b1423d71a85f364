/*
 * Queries a List<IExecution> by concrete type. Find and FindAll collect matches in list order, and
 * the Pop variants build on them and remove what they return from the source list.
 */
namespace IxmeZa
{
	using EvtaRel.Duel.Execution;
	using System;
	using System.Collections.Generic;

	public static class ListIExecutionEx
	{
		/// <summary>
		/// Returns the first element of type T, or null when none matches or the list is empty.
		/// </summary>
		public static T Find<T>(this List<IExecution> execs) where T : class, IExecution
		{
			T result = null;
			foreach (IExecution exec in execs)
			{
				result = exec as T;
				if (result != null)
				{
					break;
				}
			}

			return result;
		}

		public static List<T> FindAll<T>(this List<IExecution> execs) where T : class, IExecution
		{
			List<T> result = new List<T>();
			foreach (IExecution exec in execs)
			{
				T found = exec as T;
				if (found != null)
				{
					result.Add(found);
				}
			}

			return result;
		}

		public static T Pop<T>(this List<IExecution> execs) where T : class, IExecution
		{
			T result = Find<T>(execs);
			execs.Remove(result);
			return result;
		}

		public static List<T> PopAll<T>(this List<IExecution> execs) where T : class, IExecution
		{
			List<T> result = FindAll<T>(execs);
			foreach (T exec in result)
			{
				execs.Remove(exec);
			}

			return result;
		}

		public static bool Contains<T>(this List<IExecution> execs) where T : class, IExecution
		{
			return Find<T>(execs) != null;
		}

		/// <summary>
		/// The loop iterates over a FindAll snapshot, so removing from execs inside it is allowed.
		/// Only matches that pass the predicate are removed and returned.
		/// </summary>
		public static List<T> PopAll<T>(this List<IExecution> execs, Predicate<T> match) where T : class, IExecution
		{
			List<T> result = new List<T>();
			foreach (T exec in FindAll<T>(execs))
			{
				if (match(exec))
				{
					execs.Remove(exec);
					result.Add(exec);
				}
			}

			return result;
		}
	}
}
