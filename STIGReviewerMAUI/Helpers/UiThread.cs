namespace STIGreviewerMAUI.Helpers
{
    /// <summary>
    /// Runs work on the UI thread from any thread.
    /// </summary>
    public static class UiThread
    {
        /// <summary>Queues the action; returns before it runs.</summary>
        public static void Post(Action action) => MainThread.BeginInvokeOnMainThread(action);

        /// <summary>Completes when the work, started on the UI thread, completes.</summary>
        public static Task RunAsync(Func<Task> work) => MainThread.InvokeOnMainThreadAsync(work);
    }
}
