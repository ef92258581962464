// Stand-in for Firebase App (Firebase, Firebase.Extensions; Firebase Unity SDK): not Firebase's code; written from the callers.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }

    public class FirebaseException : Exception
    {
        public FirebaseException(int code, string message) : base(message) { ErrorCode = code; }
        public int ErrorCode { get; }
    }

    /// <summary>The work is done at once; a failure faults the task so that await throws an
    /// AggregateException whose InnerException is the error, as the SDK's tasks do.</summary>
    internal static class StubTasks
    {
        internal static Task<T> Fault<T>(Exception e)
        {
            var t = new TaskCompletionSource<T>();
            t.SetException(new AggregateException(e));
            return t.Task;
        }

        internal static Task<T> Run<T>(Func<T> f)
        {
            try { return Task.FromResult(f()); }
            catch (Exception e) { return Fault<T>(e); }
        }

        internal static Task Run(Action a) => Run<object>(() => { a(); return null; });
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension { }
}
