// Platform stand-in (stubs/MauiHost): plays the part of the platform a MAUI app runs on (MAUI has no
// Linux platform): a single-threaded dispatcher, the Essentials implementations, stand-in handlers with
// a MauiContext, IPlatformApplication.Current, and alerts/prompts/action sheets answered on the console.
using System.Collections.Concurrent;
using System.Reflection;
using CommunityToolkit.Maui.Storage;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Dispatching;

namespace MauiHost;

/// <summary>
/// The platform for one MAUI app. <see cref="Install"/> before <c>MauiProgram.CreateMauiApp()</c> (it reads
/// FileSystem at once); from then on a main thread serves the dispatcher and MainThread. Then <see cref="Run"/>
/// the built app: it shows the first window and takes commands from the input until <c>quit</c>,
/// Application.Quit() or the end of the input. Tests that need only the platform parts call <see cref="InstallEssentials"/>.
/// </summary>
public sealed partial class MauiHostPlatform : IPlatformApplication
{
    readonly TextReader _in;
    readonly TextWriter _out;
    readonly HostDispatcher _dispatcher;
    readonly ConcurrentQueue<Action<string?>> _questions = new();
    readonly ManualResetEventSlim _stopped = new();
    readonly bool _echo;
    MauiContext _context = null!;

    MauiHostPlatform(TextReader input, TextWriter output, string home)
    {
        _in = input;
        _out = TextWriter.Synchronized(output);
        _dispatcher = new HostDispatcher(e => _out.WriteLine($"[error] {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}"));
        _echo = input != Console.In || Console.IsInputRedirected;
        Home = home;
    }

    /// <summary>The app data folder: STIGREVIEWER_HOME, by default ~/.local/share/STIGReviewer.</summary>
    public string Home { get; }
    /// <summary>How long a command waits for its target control (or an answer waits for its question) to show up.</summary>
    public TimeSpan WaitLimit { get; set; } = TimeSpan.FromSeconds(20);
    public IServiceProvider Services { get; private set; } = null!;
    public IApplication Application { get; private set; } = null!;
    public Window? Window { get; private set; }
    public IDispatcher Dispatcher => _dispatcher;

    bool Stopping => _stopped.IsSet;

    /// <summary>Starts the main thread and installs the platform parts MAUI and Essentials look for.</summary>
    public static MauiHostPlatform Install(TextReader input, TextWriter output, string? home = null)
    {
        var host = new MauiHostPlatform(input, output, home ?? Environment.GetEnvironmentVariable("STIGREVIEWER_HOME")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "STIGReviewer"));
        InstallEssentials(host._dispatcher, host.Home, host._out);
        host.InstallDialogs();
        return host;
    }

    /// <summary>
    /// Installs the dispatcher (MainThread runs on it) and the Essentials that ask nothing: FileSystem and Preferences
    /// under <paramref name="home"/>, the clipboard and browser/launcher (printing to <paramref name="output"/>), the display.
    /// </summary>
    public static void InstallEssentials<TDispatcher>(TDispatcher dispatcher, string home, TextWriter output) where TDispatcher : IDispatcher, IDispatcherProvider
    {
        DispatcherProvider.SetCurrent(dispatcher);
        SetInternal(typeof(FileSystem), "SetCurrent", new HostFileSystem(home));
        SetInternal(typeof(Preferences), "SetDefault", new HostPreferences(Path.Combine(home, "preferences.json")));
        SetInternal(typeof(Clipboard), "SetDefault", new HostClipboard(output));
        var launcher = new HostLauncher(output);
        SetInternal(typeof(Browser), "SetDefault", launcher);
        SetInternal(typeof(Launcher), "SetDefault", launcher);
        SetInternal(typeof(DeviceDisplay), "SetCurrent", new HostDisplay());
        typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)!
            .Invoke(null, [(Func<bool>)(() => !dispatcher.IsDispatchRequired), (Action<Action>)(a => dispatcher.Dispatch(a))]);
    }

    static void SetInternal(Type type, string setter, object implementation) =>
        type.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!.Invoke(null, [implementation]);

    /// <summary>The dialogs answered from the input: file picker, and the CommunityToolkit.Maui stand-in's save and folder dialogs.</summary>
    void InstallDialogs()
    {
        SetInternal(typeof(FilePicker), "SetDefault", new HostFilePicker(this));
        FileSaver.ChooseLocation = (folder, name, _) => AskPathAsync($"[save] {name}{(folder.Length > 0 ? " in " + folder : "")}");
        FolderPicker.ChooseFolder = (folder, _) => AskPathAsync($"[folder] Pick a folder{(folder.Length > 0 ? " in " + folder : "")}");
    }

    /// <summary>Creates the application and its window on the main thread, then serves the input until the app quits. Returns the exit code.</summary>
    public int Run(MauiApp app)
    {
        OnMain(() => Start(app));
        new Thread(ReadInput) { IsBackground = true, Name = "console input" }.Start();
        _stopped.Wait();
        _dispatcher.Dispatch(() =>
        {
            try { ((IWindow)Window!).Destroying(); } catch (Exception) { }
            _dispatcher.Stop();
        });
        return 0;
    }

    void Start(MauiApp app)
    {
        Services = app.Services;
        _context = new MauiContext(new HostServices(app.Services, this));
        IPlatformApplication.Current = this;
        Application = app.Services.GetRequiredService<IApplication>();
        Attach((Element)Application);
        Window = (Window)Application.CreateWindow(new ActivationState(_context));
        Window.DescendantAdded += (_, e) => Attach(e.Element);
        AttachTree(Window);
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
    }

    /// <summary>Ends the run (what the platform does on Application.Quit()).</summary>
    public void Quit() => _stopped.Set();

    /// <summary>Gives an element a stand-in handler, so Handler.MauiContext.Services, alerts and animations work.</summary>
    void Attach(Element element)
    {
        if (element.Handler is not null) return;
        var handler = new HostHandler(this);
        handler.SetMauiContext(_context);
        try { element.Handler = handler; }
        catch (Exception e) { _out.WriteLine($"[host] no handler for {element.GetType().Name}: {e.Message}"); }
    }

    void AttachTree(Element root)
    {
        Attach(root);
        foreach (var child in ((IElementController)root).LogicalChildren) AttachTree(child);
    }

    // ---- questions answered from the next input line ----

    /// <summary>Prints a question and returns the next input line (null at the end of the input).</summary>
    public Task<string?> AskAsync(string question)
    {
        var answer = new TaskCompletionSource<string?>(TaskCreationOptions.RunContinuationsAsynchronously);
        _out.WriteLine(question);
        _questions.Enqueue(line => answer.TrySetResult(line));
        return answer.Task;
    }

    /// <summary>Asks for a path (a leading ~ is the home folder); an empty line or end of input gives null.</summary>
    public async Task<string?> AskPathAsync(string question)
    {
        var line = (await AskAsync(question + " (path, empty = cancel)"))?.Trim();
        if (string.IsNullOrEmpty(line)) return null;
        if (line.StartsWith('~')) line = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + line[1..];
        return Path.GetFullPath(line);
    }

    Task<bool> AlertAsync(Page page, AlertArguments a) =>
        AskAsync($"[alert] {a.Title}: {a.Message} ({(a.Accept is null ? "" : a.Accept + " / ")}{a.Cancel})").ContinueWith(t =>
            a.Accept is not null && t.Result is string s && (Same(s, a.Accept) || Same(s, "yes") || Same(s, "y")), TaskScheduler.Default);

    Task<string> PromptAsync(Page page, PromptArguments a) =>
        AskAsync($"[prompt] {a.Title}: {a.Message} [{a.InitialValue}] (text, or {a.Cancel})").ContinueWith(t =>
            t.Result is null || Same(t.Result, a.Cancel) ? null! : t.Result, TaskScheduler.Default);

    Task<string> ActionSheetAsync(Page page, ActionSheetArguments a)
    {
        var choices = a.Buttons.Append(a.Destruction).Append(a.Cancel).Where(b => b is not null).ToList();
        return AskAsync($"[choose] {a.Title}: {string.Join(" | ", choices)}").ContinueWith(t =>
            choices.FirstOrDefault(c => Same(c, t.Result)) ?? (int.TryParse(t.Result, out var i) && i > 0 && i <= choices.Count ? choices[i - 1] : a.Cancel)!,
            TaskScheduler.Default);
    }

    static bool Same(string? a, string? b) => a is not null && b is not null && string.Equals(a.Trim(), b.Trim(), StringComparison.OrdinalIgnoreCase);

    // ---- the input loop (its own thread; the UI work runs on the dispatcher) ----

    void ReadInput()
    {
        try
        {
            for (string? line; !Stopping && (line = ReadLine()) is not null;)
            {
                if (_echo) _out.WriteLine("> " + line);
                if (_questions.TryDequeue(out var answer)) { _dispatcher.Dispatch(() => answer(line)); continue; }
                if (line.Trim().Length == 0) continue;
                if (!IsCommand(line))
                {
                    // An answer given before its question showed up: wait for the question.
                    var early = line.Trim();
                    if (WaitFor(() => !_questions.IsEmpty) && _questions.TryDequeue(out answer)) _dispatcher.Dispatch(() => answer(early));
                    else _out.WriteLine($"[host] unknown command: {early}");
                    continue;
                }
                try { Command(line); }
                catch (Exception e) { _out.WriteLine($"[error] {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}"); }
            }
            Settle();
            while (_questions.TryDequeue(out var answer)) _dispatcher.Dispatch(() => answer(null));
        }
        catch (Exception e) { _out.WriteLine($"[host] {e.Message}"); }
        Quit();
    }

    string? ReadLine()
    {
        Settle();
        return Stopping ? null : _in.ReadLine();
    }

    /// <summary>Waits until the dispatcher has been idle a moment (or a question waits), then prints the page if it changed.</summary>
    void Settle()
    {
        var end = DateTime.UtcNow + TimeSpan.FromSeconds(5);
        while (!Stopping && _questions.IsEmpty && DateTime.UtcNow < end && !_dispatcher.IsIdle(TimeSpan.FromMilliseconds(300))) Thread.Sleep(20);
        if (!Stopping) OnMain(() => Report(false));
    }

    /// <summary>Polls a condition on the main thread until it holds or the wait limit passes.</summary>
    bool WaitFor(Func<bool> condition)
    {
        var end = DateTime.UtcNow + WaitLimit;
        while (!Stopping)
        {
            if (OnMain(condition)) return true;
            if (DateTime.UtcNow > end) return false;
            Thread.Sleep(100);
            OnMain(() => Report(false));
        }
        return false;
    }

    /// <summary>Runs a function on the main thread and waits for its result.</summary>
    T OnMain<T>(Func<T> work)
    {
        if (!_dispatcher.IsDispatchRequired) return work();
        var done = new TaskCompletionSource<T>();
        _dispatcher.Dispatch(() => { try { done.SetResult(work()); } catch (Exception e) { done.SetException(e); } });
        return done.Task.GetAwaiter().GetResult();
    }

    void OnMain(Action work) => OnMain(() => { work(); return 0; });

    /// <summary>The window's MauiContext services: the app's services plus the keyed dialog answers MAUI's AlertManager looks up.</summary>
    sealed class HostServices(IServiceProvider inner, MauiHostPlatform host) : IKeyedServiceProvider
    {
        public object? GetService(Type serviceType) => inner.GetService(serviceType);

        public object? GetKeyedService(Type serviceType, object? serviceKey) => serviceKey switch
        {
            "Microsoft.Maui.Controls.DisplayAlert" => (Func<Page, AlertArguments, Task<bool>>)host.AlertAsync,
            "Microsoft.Maui.Controls.DisplayPrompt" => (Func<Page, PromptArguments, Task<string>>)host.PromptAsync,
            "Microsoft.Maui.Controls.DisplayActionSheet" => (Func<Page, ActionSheetArguments, Task<string>>)host.ActionSheetAsync,
            _ => (inner as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey),
        };

        public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
            GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"No keyed service {serviceType} for {serviceKey}.");
    }

    /// <summary>The stand-in handler: no platform view; it carries the MauiContext and answers the commands MAUI sends.</summary>
    sealed class HostHandler(MauiHostPlatform host) : IViewHandler
    {
        public object? PlatformView => null;
        public object? ContainerView => null;
        public bool HasContainer { get; set; }
        public IElement? VirtualView { get; private set; }
        IView? IViewHandler.VirtualView => VirtualView as IView;
        public IMauiContext? MauiContext { get; private set; }
        public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
        public void SetVirtualView(IElement view) => VirtualView = view;
        public void UpdateValue(string property) { }
        public void DisconnectHandler() { }
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
        public void PlatformArrange(Rect frame) { }

        public void Invoke(string command, object? args)
        {
            if (command == "Terminate") host.Quit();
            // Stack navigation waits for the platform to say the new stack is shown.
            else if (args is NavigationRequest request && VirtualView is IStackNavigation stack)
                host._dispatcher.Dispatch(() => stack.NavigationFinished(request.NavigationStack));
        }
    }
}

/// <summary>The main thread, working through a queue; every thread gets this dispatcher.</summary>
sealed class HostDispatcher : IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;
    long _lastWork = Environment.TickCount64;
    volatile bool _busy, _stop;

    public HostDispatcher(Action<Exception> onError)
    {
        _thread = new Thread(() => Loop(onError)) { IsBackground = true, Name = "main" };
        _thread.Start();
    }

    public bool IsDispatchRequired => Thread.CurrentThread != _thread;
    public IDispatcher? GetForCurrentThread() => this;
    public bool Dispatch(Action action) { _queue.Add(action); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action) { Task.Delay(delay).ContinueWith(_ => Dispatch(action)); return true; }
    public IDispatcherTimer CreateTimer() => new HostTimer(this);
    public bool IsIdle(TimeSpan quiet) => !_busy && _queue.Count == 0 && Environment.TickCount64 - Interlocked.Read(ref _lastWork) >= quiet.TotalMilliseconds;

    public void Stop() => _stop = true;

    void Loop(Action<Exception> onError)
    {
        SynchronizationContext.SetSynchronizationContext(new HostSyncContext(this));
        while (!_stop)
        {
            if (!_queue.TryTake(out var action, 50)) continue;
            _busy = true;
            try { action(); }
            catch (Exception e) { onError(e); }
            finally { _busy = false; Interlocked.Exchange(ref _lastWork, Environment.TickCount64); }
        }
    }

    sealed class HostTimer(HostDispatcher dispatcher) : IDispatcherTimer
    {
        Timer? _timer;
        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer is not null;
        public event EventHandler? Tick;
        public void Start() => _timer ??= new Timer(_ => dispatcher.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        public void Stop() { _timer?.Dispose(); _timer = null; }
        void OnTick() { if (!IsRepeating) Stop(); Tick?.Invoke(this, EventArgs.Empty); }
    }
}

/// <summary>Continuations of awaits made on the main thread go back to the main thread.</summary>
sealed class HostSyncContext(HostDispatcher dispatcher) : SynchronizationContext
{
    public override void Post(SendOrPostCallback d, object? state) => dispatcher.Dispatch(() => d(state));
    public override SynchronizationContext CreateCopy() => this;
}
