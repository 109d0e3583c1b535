using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using Autofac;
using EVVEZO;
using EVVEZO.Common;
using SqlSugar;

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<App> { }

/// <summary>
/// The desktop app as Program starts it (container, acquisition, licence check, main window), on its own UI thread,
/// on a fresh DNC.db beside the tests; a refused start fails every test. Modal dialogs are answered from a timer:
/// each one's text goes to Shown, then the test's Dialog handler, or else the dialog's accept button, answers it.
/// Self-closing tips go to Shown too.
/// </summary>
public class App : IDisposable
{
    public IContainer Container;
    public MainForm Main;
    public readonly ConcurrentQueue<string> Shown = new ConcurrentQueue<string>();
    public Func<Form, bool> Dialog;
    private readonly HashSet<Form> seen = new HashSet<Form>();
    private readonly Thread ui;

    public App()
    {
        File.Delete(Path.Combine(AppContext.BaseDirectory, "DNC.db"));
        var ready = new ManualResetEventSlim();
        bool allowed = false;
        ui = new Thread(() =>
        {
            Container = Program.BuildContainer();
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) => Watch();
            timer.Start();
            Program.PrepareAcquisition(Container).GetAwaiter().GetResult();
            if (!(allowed = Program.Authorize(Container.Resolve<AuthorizationUtil>()))) { ready.Set(); return; }
            Program.StartAcquisition(Container).GetAwaiter().GetResult();
            Main = Container.Resolve<MainForm>();
            Main.Shown += (s, e) => ready.Set();
            Application.Run(Main);
        });
        ui.SetApartmentState(ApartmentState.STA);
        ui.IsBackground = true;
        ui.Start();
        if (!ready.Wait(60000)) throw new TimeoutException("the main window did not show");
        if (!allowed) throw new InvalidOperationException("the licence check refused the start: " + string.Join(" | ", Shown));
    }

    public SqlSugarClient Db => Container.Resolve<SqlSugarClient>();

    public T Page<T>() => Main.F<List<Sunny.UI.UIPage>>("pages").OfType<T>().First();

    private void Watch()
    {
        foreach (var form in Application.OpenForms.Cast<Form>().ToArray())
        {
            if (seen.Contains(form) || !form.Visible) continue;
            if (form.GetType() == typeof(Form) && form.Controls.Count == 1 && form.Controls[0] is Label tip)
                Shown.Enqueue(tip.Text);
            else if (!form.Modal)
                continue;
            else
            {
                Shown.Enqueue(form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string ?? form.Text);
                // answered from a posted call, so the timer keeps ticking if the answer opens another dialog
                form.BeginInvoke(new Action(() =>
                {
                    if (Dialog?.Invoke(form) != true)
                        form.AcceptButton?.PerformClick();
                }));
            }
            seen.Add(form);
        }
    }

    /// <summary>Runs f on the UI thread.</summary>
    public Task<T> Ui<T>(Func<Task<T>> f)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Main.BeginInvoke(new Action(async () =>
        {
            try { done.SetResult(await f()); }
            catch (Exception ex) { done.SetException(ex); }
        }));
        return done.Task;
    }

    public Task Ui(Action a) => Ui(() => { a(); return Task.FromResult(0); });

    /// <summary>Waits (up to 10 s) until the condition holds on the UI thread.</summary>
    public async Task Until(Func<bool> condition)
    {
        for (int i = 0; i < 100 && !await Ui(() => Task.FromResult(condition())); i++)
            await Task.Delay(100);
        Assert.True(await Ui(() => Task.FromResult(condition())), "shown: " + string.Join(" | ", Shown));
    }

    public Task Saw(string text) => Until(() => Shown.Contains(text));

    public void Dispose()
    {
        Ui(() =>
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray())
                form.Close();
            Main.Close();
        }).Wait(10000);
        ui.Join(10000);
    }
}

public static class Reflect
{
    /// <summary>A private field of a page or dialog, e.g. its controls.</summary>
    public static T F<T>(this object o, string name) =>
        (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

    /// <summary>Raises a private event handler of a page or dialog, as the control's event would.</summary>
    public static object Call(this object o, string name, params object[] args) =>
        o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).Invoke(o, args);
}
