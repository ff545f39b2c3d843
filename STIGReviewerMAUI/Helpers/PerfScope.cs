using System.Diagnostics;

namespace STIGreviewerMAUI.Helpers
{
    /// <summary>
    /// The timed part of <see cref="PerfLog.Measure"/>: disposing it writes the END line with the
    /// elapsed time to the sink.
    /// </summary>
    public sealed class PerfScope : IDisposable
    {
        private readonly Action<string> _sink;
        private readonly string _label;
        private readonly int _threadId;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();
        private bool _disposed;

        public PerfScope(Action<string> sink, string label, int threadId)
        {
            _sink = sink;
            _label = label;
            _threadId = threadId;
        }

        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            _sink($"[PERF] {_label}.END th={_threadId} elapsed={_stopwatch.ElapsedMilliseconds}ms");
        }
    }
}
