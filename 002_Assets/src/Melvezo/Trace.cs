/*
 * Routes log calls through one swappable sink: the static Trace class forwards each Info, Warning,
 * Error and Exception call to its current ITracer, which starts as a UnityTracer and can be
 * replaced with SetTracer. ConsoleTracer writes prefixed lines to the console and colours warnings
 * and errors; ConsoleTracerMT wraps one behind a lock for multi-threaded callers; NullTracer drops
 * everything.
 */
using System;
using UnityEngine;

namespace Melvezo
{
    #region Console Tracers
    public class ConsoleTracer : Trace.ITracer
    {
        public void Info(string str)
        {
            Console.Write("[I] ");
            Console.WriteLine(str);
        }

        /// <summary>
        /// Console.WriteLine(format, args) does the composite formatting, e.g. ("{0} of {1}", 3, 5)
        /// prints "[I] 3 of 5".
        /// </summary>
        public void Info(string format, params object[] args)
        {
            Console.Write("[I] ");
            Console.WriteLine(format, args);
        }

        public void Warning(string str)
        {
            // The previous colour is saved and restored so that only this line is tinted.
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.Write("[W] ");
            Console.WriteLine(str);
            Console.ForegroundColor = color;
        }

        public void Warning(string format, params object[] args)
        {
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.DarkYellow;
            Console.Write("[W] ");
            Console.WriteLine(format, args);
            Console.ForegroundColor = color;
        }

        /// <summary>
        /// Errors use bright yellow and warnings dark yellow, so the two stand apart; info lines
        /// keep the current colour.
        /// </summary>
        public void Error(string str)
        {
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.Write("[E] ");
            Console.WriteLine(str);
            Console.ForegroundColor = color;
        }

        public void Error(string format, params object[] args)
        {
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.Write("[E] ");
            Console.WriteLine(format, args);
            Console.ForegroundColor = color;
        }

        /// <summary>
        /// Prints the exception's type name in place of a level prefix, then its message, and on a
        /// following line its stack trace.
        /// </summary>
        public void Exception(Exception e)
        {
            var color = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine("[{0}] {1}", e.GetType().Name, e.Message);
            Console.WriteLine(e.StackTrace);
            Console.ForegroundColor = color;
        }
    }

    /// <summary>
    /// One lock per instance serializes each colour change, write and restore, so concurrent
    /// callers sharing this tracer cannot interleave half-written or mis-coloured lines; console
    /// writes that bypass it are not covered.
    /// </summary>
    public class ConsoleTracerMT : Trace.ITracer
    {
        object lockObj = new object();
        /// <summary>
        /// Owned by this wrapper alone, so all of its output passes through lockObj.
        /// </summary>
        private ConsoleTracer tracer = new ConsoleTracer();

        public void Info(string str)
        {
            lock (lockObj)
            {
                tracer.Info(str);
            }
        }

        public void Info(string format, params object[] args)
        {
            lock (lockObj)
            {
                tracer.Info(format, args);
            }
        }

        public void Warning(string str)
        {
            lock (lockObj)
            {
                tracer.Warning(str);
            }
        }

        public void Warning(string format, params object[] args)
        {
            lock (lockObj)
            {
                tracer.Warning(format, args);
            }
        }

        public void Error(string str)
        {
            lock (lockObj)
            {
                tracer.Error(str);
            }
        }

        public void Error(string format, params object[] args)
        {
            lock (lockObj)
            {
                tracer.Error(format, args);
            }
        }

        public void Exception(Exception e)
        {
            lock (lockObj)
            {
                tracer.Exception(e);
            }
        }
    }

    /// <summary>
    /// Every method is empty, so installing this silences all tracing.
    /// </summary>
    public class NullTracer : Trace.ITracer
    {
        public void Info(string str)
        {
        }

        public void Info(string format, params object[] args)
        {
        }

        public void Warning(string str)
        {
        }

        public void Warning(string format, params object[] args)
        {
        }

        public void Error(string str)
        {
        }

        public void Error(string format, params object[] args)
        {
        }

        public void Exception(Exception e)
        {
        }
    }
    #endregion

    public class Trace
    {
        public interface ITracer
        {
            void Info(string str);
            void Info(string format, params object[] args);
            void Warning(string str);
            void Warning(string format, params object[] args);
            void Error(string str);
            void Error(string format, params object[] args);
            void Exception(Exception e);
        }

        /// <summary>
        /// Shared by every static method; whichever tracer was set last receives all later calls.
        /// </summary>
        static ITracer tracer;

        /// <summary>
        /// Unity's console is the default sink until SetTracer is called.
        /// </summary>
        static Trace()
        {
            tracer = new UnityTracer();
        }

        /// <summary>
        /// Passing null leaves no sink, and the next trace call throws NullReferenceException.
        /// </summary>
        public static void SetTracer(ITracer tracer_)
        {
            tracer = tracer_;
        }

        public static void Info(string str)
        {
            tracer.Info(str);
        }

        /// <summary>
        /// The format and args are handed on unformatted; each tracer applies its own formatting,
        /// so a bad format string fails inside the tracer.
        /// </summary>
        public static void Info(string format, params object[] args)
        {
            tracer.Info(format, args);
        }

        public static void Warning(string str)
        {
            tracer.Warning(str);
        }

        public static void Warning(string format, params object[] args)
        {
            tracer.Warning(format, args);
        }

        public static void Error(string str)
        {
            tracer.Error(str);
        }

        public static void Error(string format, params object[] args)
        {
            tracer.Error(format, args);
        }

        public static void Exception(Exception e)
        {
            tracer.Exception(e);
        }
    }

    #region Unity Tracer
    /// <summary>
    /// Maps each level onto the matching Debug method; LogException passes the exception object
    /// itself, which keeps its stack trace for the Unity console.
    /// </summary>
    public class UnityTracer : Trace.ITracer
    {
        public void Info(string str)
        {
            Debug.Log(str);
        }

        public void Info(string format, params object[] args)
        {
            Debug.LogFormat(format, args);
        }

        public void Warning(string str)
        {
            Debug.LogWarning(str);
        }

        public void Warning(string format, params object[] args)
        {
            Debug.LogWarningFormat(format, args);
        }

        public void Error(string str)
        {
            Debug.LogError(str);
        }

        public void Error(string format, params object[] args)
        {
            Debug.LogErrorFormat(format, args);
        }

        public void Exception(Exception e)
        {
            Debug.LogException(e);
        }
    }
    #endregion
}
