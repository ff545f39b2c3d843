using System;
using System.Diagnostics;
using System.Threading;

namespace STIGreviewerMAUI.Helpers
{
    /// <summary>
    /// Writes timing marks to Debug output and to any OnMark listeners; every line carries a
    /// "[PERF]" prefix and the managed thread id.
    /// </summary>
    public static class PerfLog
    {
        // Listeners the host app attaches. By default we just Debug.WriteLine
        // so the existing [PERF] stream in Visual Studio Output is unchanged.
        public static event Action<string>? OnMark;

        public static void Mark(string label)
        {
            var line = $"[PERF] {label} t={System.Environment.TickCount64}ms th={Thread.CurrentThread.ManagedThreadId}";
            Debug.WriteLine(line);
            OnMark?.Invoke(line);
        }

        public static PerfScope Measure(string label)
        {
            var startLine = $"[PERF] {label}.START th={Thread.CurrentThread.ManagedThreadId}";
            Debug.WriteLine(startLine);
            OnMark?.Invoke(startLine);
            // The returned scope emits the end line through the same two sinks as the START line.
            return new PerfScope(line =>
            {
                Debug.WriteLine(line);
                OnMark?.Invoke(line);
            }, label, Thread.CurrentThread.ManagedThreadId);
        }
    }
}
