/*
 * Provides test assertions that report failure by throwing AssertException, and every check
 * funnels into Fail to do so. Equality checks handle nulls before calling Equals. ReflectionEqual
 * hands a member-by-member comparison to Inspection.FindDiff. The MustThrow helpers run a delegate
 * between Suppress and Unsuppress on the shared dialog-box policy, then check what it threw.
 */
using System;
using System.Linq;


namespace DrasaBex
{
    public static class Assert
    {
        /// <summary>
        /// Shared by all threads: MustThrow brackets the code under test with Suppress and
        /// Unsuppress on it, and Fail queries it before throwing.
        /// </summary>
        public static IAssertDialogBoxPolicy AssertDialogBoxPolicy = new MultiThreadAssertDialogBoxPolicy();

        public static void IsTrue(bool cond, string msg = null)
        {
            if (!cond)
            {
                Fail(msg);
            }
        }

        public static void IsFalse(bool cond, string msg = null)
        {
            if (cond)
            {
                Fail(msg);
            }
        }

        public static void Equal<T>(T a, T b, string msg = null)
        {
            // Two nulls count as equal. With exactly one null, the next check fails before Equals
            // is called, so a null a is never dereferenced.
            if (a == null && b == null)
            {
                return;
            }

            if (a == null || b == null || !a.Equals(b))
            {
                // The caller's message, if given, goes first on its own line, e.g. msg "ids" with
                // 3 and 4 gives "ids\nEqual(3, 4)".
                msg = msg != null ? msg + "\n" : "";
                msg += String.Format("Equal({0}, {1})", a, b);
                Fail(msg);
            }
        }

        public static void NotEqual<T>(T a, T b, string msg = null)
        {
            // Exactly one null means the values differ, so the assertion passes. When both are
            // null, the next condition is true and the check fails.
            if ((a != null && b == null) || (a == null && b != null))
            {
                return;
            }

            if (a == null || b == null || a.Equals(b))
            {
                msg = msg != null ? msg + "\n" : "";
                msg += String.Format("NotEqual({0}, {1})", a, b);
                Fail(msg);
            }
        }

        public static void ReflectionEqual<T>(T a, T b, bool includeProperty)
        {
            // FindDiff returns the first differing path under "root", such as root.Items.2, or
            // null when it finds none; only that first difference is reported.
            InspectionDiff inspectionDiff = Inspection.FindDiff("root", a, b, includeProperty);
            if (inspectionDiff != null)
            {
                Fail(string.Format("{0} = {1} : {2}", inspectionDiff.path, inspectionDiff.a, inspectionDiff.b));
            }
        }

        public static void Fail(string msg = null)
        {
            AssertDialogBoxPolicy.IsSuppressed();
            throw new AssertException(msg);
        }

        public static void IsNull<T>(T o, string msg = "null이어야 하는데 아닙니다.") where T: class
        {
            // ReferenceEquals bypasses any overloaded == on T.
            IsTrue(object.ReferenceEquals(o, null), msg);
        }

        /// <summary>
        /// Overload for Nullable&lt;T&gt;, which tests HasValue instead of reference identity.
        /// </summary>
        public static void IsNull<T>(T? o, string msg = "null이어야 하는데 아닙니다.") where T: struct
        {
            IsTrue(o.HasValue == false, msg);
        }

        public static void IsNotNull<T>(T o, string msg = "null이 아니어야 하는데 null입니다.") where T: class
        {
            IsTrue(!ReferenceEquals(o, null), msg);
        }

        public static void IsNotNull<T>(T? o, string msg = "null이 아니어야 하는데 null입니다.") where T: struct
        {
            IsTrue(o.HasValue == true, msg);
        }

        public static void MustThrow(this Action code, string expectedSubstring)
        {
            IsNotNull(code, "MustThrow에 지정된 code가 null입니다.");

            Exception thrownException = null;
            try
            {
                // Suppress runs inside the try and Unsuppress in the finally, so the per-thread
                // suppression count returns to its prior value whether or not code throws.
                AssertDialogBoxPolicy.Suppress();
                code();
            }
            catch (Exception exception)
            {
                thrownException = exception;
            }
            finally
            {
                AssertDialogBoxPolicy.Unsuppress();
            }

            // A delegate that completes normally leaves thrownException null, and CheckException
            // reports that as a failure.
            CheckException(thrownException, expectedSubstring);
        }

        public static void MustThrow<TException>(this Action code) where TException: Exception
        {
            IsNotNull(code, "MustThrow에 지정된 code가 null입니다.");

            Exception thrownException = null;
            try
            {
                AssertDialogBoxPolicy.Suppress();
                code();
            }
            catch (Exception exception)
            {
                thrownException = exception;
            }
            finally
            {
                AssertDialogBoxPolicy.Unsuppress();
            }

            if (thrownException == null)
            {
                // Fail throws, so the type check below never sees a null exception.
                Fail(string.Format("'{0}' 형식의 예외가 발생해야 하는데 예외가 발생하지 않았습니다.", typeof(TException)));
            }

            // The match is exact: expecting ArgumentException fails when ArgumentNullException, a
            // subclass, is thrown.
            if (thrownException.GetType() != typeof(TException))
            {
                Fail(string.Format("'{0}' 형식의 예외가 발생해야 하는데 '{1}' 형식의 예외가 발생했습니다.", typeof(TException), thrownException.GetType()));
            }
        }

        public static void CheckException(Exception caughtException, string expectedSubstring)
        {
            IsNotNull(caughtException, "예외가 던져지지 않았습니다.");

            string foundExceptions = "";
            Exception currentException = caughtException;
            while (currentException != null)
            {
                // ToString includes the type name, message and stack trace, so the substring may
                // match any of them; an empty expectedSubstring matches the first exception.
                if (currentException.ToString().Contains(expectedSubstring))
                {
                    // 예상한 문자열을 찾았으므로 예외 검사 통과
                    return;
                }

                foundExceptions += currentException.ToString();
                currentException = currentException.InnerException;

                if (currentException != null)
                {
                    // Separates each exception from its inner one, so the failure text shows the
                    // whole chain in order.
                    foundExceptions += "--------- .InnerException: ↙\n";
                }
            }

            Assert.Fail(string.Format("예외에서 기대한 문자열[{0}]이 나타나지 않았습니다. 실제 예외=↙\n{1}", expectedSubstring, foundExceptions));
        }

    }

    public class AssertException : Exception
    {
        public AssertException(string msg)
            : base(msg)
        {
        }
    }
}
