// Stand-in for the maker's application framework: tracing and argument checks (Torderel.Framework.Diagnostics).
// Traces go to the console: errors always, others up to the level named by the environment variable
// TORDEREL_TRACE (default Info).
using System;
using System.Linq;

namespace Torderel.Framework.Diagnostics
{
    /// <summary>Trace levels, from the most to the least important.</summary>
    public enum Level
    {
        Api = 1,
        Info = 2,
        Low = 3,
        Medium = 4,
        MethodParameters = 5,
        Trace = 6,
        Verbose = 7
    }

    /// <summary>The trace of one method call; disposing it writes the method's end.</summary>
    public interface IMethodTrace : IDisposable
    {
        void SetMethodReturnValue(object value);
    }

    public static partial class Tracer
    {
        private static readonly Level Threshold =
            Enum.TryParse(System.Environment.GetEnvironmentVariable("TORDEREL_TRACE") ?? "", true, out Level level) ? level : Level.Info;

        public static bool IsTracingEnabled()
        {
            return true;
        }

        public static bool ShouldTrace(Level level, string category)
        {
            return level <= Threshold;
        }

        public static IMethodTrace TraceMethod(Level level, string category, object instance, params object[] arguments)
        {
            return new MethodTrace(level, category, instance, arguments);
        }

        public static void ErrorException(string category, Exception exception)
        {
            Console.Error.WriteLine("ERROR [{0}] {1}", category, exception);
        }

        public static void Error(string category, Exception exception)
        {
            ErrorException(category, exception);
        }

        public static void Error(string category, Exception exception, string message, params object[] arguments)
        {
            Console.Error.WriteLine("ERROR [{0}] {1}: {2}", category, Format(message, arguments), exception);
        }

        public static void Error(string category, string message, params object[] arguments)
        {
            Console.Error.WriteLine("ERROR [{0}] {1}", category, Format(message, arguments));
        }

        public static void Information(string category, string message, params object[] arguments)
        {
            Write(Level.Info, category, message, arguments);
        }

        public static void Verbose(string category, string message, params object[] arguments)
        {
            Write(Level.Verbose, category, message, arguments);
        }

        private static void Write(Level level, string category, string message, object[] arguments)
        {
            if (ShouldTrace(level, category))
            {
                Console.WriteLine("{0} [{1}] {2}", level, category, Format(message, arguments));
            }
        }

        private static string Format(string message, object[] arguments)
        {
            return arguments == null || arguments.Length == 0 ? message : string.Format(message, arguments);
        }

        private sealed class MethodTrace : IMethodTrace
        {
            private readonly Level _level;
            private readonly string _category;
            private readonly string _method;

            public MethodTrace(Level level, string category, object instance, object[] arguments)
            {
                _level = level;
                _category = category;
                _method = new System.Diagnostics.StackFrame(2).GetMethod()?.Name;
                Write(level, category, "{0}.{1}({2}) begin", new object[] {
                    instance?.GetType().Name, _method, string.Join(", ", (arguments ?? new object[0]).Select(a => a ?? "null")) });
            }

            public void SetMethodReturnValue(object value)
            {
                Write(_level, _category, "{0} returns {1}", new object[] { _method, value ?? "null" });
            }

            public void Dispose()
            {
                Write(_level, _category, "{0} end", new object[] { _method });
            }
        }
    }

    /// <summary>Argument checks.</summary>
    public static class Guard
    {
        public static void ArgumentNotNull(object argumentValue, string argumentName)
        {
            if (argumentValue == null)
            {
                throw new ArgumentNullException(argumentName);
            }
        }
    }
}
