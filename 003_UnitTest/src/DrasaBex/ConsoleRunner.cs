/*
 * Runs test entries in order. For each one it prints a pending line, invokes the test on a fresh
 * instance (or on null for a static method), then rewrites the line with a colored PASS or FAIL
 * and the elapsed milliseconds. Any exception counts as a failure, and its full text follows the
 * result line. Totals accumulate in fields read through PassCount and FailCount.
 */
using System;
using System.Collections.Generic;


namespace DrasaBex
{
    public class ConsoleRunner : IRunner
    {
        /// <summary>
        /// Run never resets these, so a second Run on the same runner adds to the totals.
        /// </summary>
        int passCount = 0;
        int failCount = 0;

        public void Run(IEnumerable<TestEntry> tests)
        {
            ConsoleColor originalColor = System.Console.ForegroundColor;
            foreach (var entry in tests)
            {
                System.Console.Write("[    ] " + entry.ToString() + "...");

                DateTime time = DateTime.Now;
                Exception exception = null;
                try
                {
                    // A new instance per non-static test keeps instance fields from carrying over
                    // between tests; a constructor that throws counts as a failure.
                    var instance = entry.Method.IsStatic ? null : entry.CreateInstance();
                    entry.Run(instance);
                    ++passCount;
                }
                catch (Exception e)
                {
                    exception = e;
                    ++failCount;
                }

                TimeSpan elapsed = DateTime.Now - time;
                // The carriage return goes back to the start of the line, so PASS or FAIL
                // overwrites the four blanks of the pending marker.
                System.Console.Write("\r[");
                if (exception == null)
                {
                    System.Console.ForegroundColor = ConsoleColor.Green;
                    System.Console.Write("PASS");
                }
                else
                {
                    System.Console.ForegroundColor = ConsoleColor.Red;
                    System.Console.Write("FAIL");
                }
                System.Console.ForegroundColor = originalColor;
                System.Console.WriteLine("] " + entry.ToString() + " (" + (int)elapsed.TotalMilliseconds + " ms)");

                if (exception != null)
                {
                    // MethodInfo.Invoke wraps exceptions from the test in
                    // TargetInvocationException, and its ToString includes the inner exception.
                    System.Console.WriteLine(exception.ToString());
                }
            }

            System.Console.WriteLine();
            System.Console.ForegroundColor = failCount == 0 ? ConsoleColor.Green : ConsoleColor.Red;
            System.Console.WriteLine(string.Format("{0} PASS, {1} FAIL.", passCount, failCount));
            System.Console.ForegroundColor = originalColor;
        }

        public int PassCount
        {
            get
            {
                return this.passCount;
            }
        }

        public int FailCount
        {
            get
            {
                return this.failCount;
            }
        }
    }
}
