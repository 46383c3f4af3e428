// What the screen tests share: a screen runs on its own STA thread under Xvfb, its dialogs are answered by a timer and
// recorded, waits pump the thread, private controls and handlers are reached by reflection, and an FTP server is started.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using CalbeTec;
using Xunit;

namespace ZaltaLin.Tests
{
    public abstract class ScreenHarness
    {
        private const BindingFlags Members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;

        /// <summary>The text of each message box (a failed-jobs list as "title: rows"), in order; Answered takes them off.</summary>
        protected readonly List<string> Said = new List<string>();

        /// <summary>Every modal dialog as "type:caption:its string fields".</summary>
        protected readonly List<string> Seen = new List<string>();

        /// <summary>Runs body on an STA thread, as the tool's one UI thread.</summary>
        protected static void Sta(Action body, int minutes = 5)
        {
            Exception failure = null;
            var ui = new Thread(() =>
            {
                try { body(); }
                catch (Exception ex) { failure = ex; }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(ui.Join(TimeSpan.FromMinutes(minutes)), "the screen hung");
            if (failure != null) throw new Exception("the screen failed", failure);
        }

        /// <summary>Runs body on an STA thread whose awaits come back to it; each modal dialog is recorded, a message box or
        /// failed-jobs list is answered Yes, else OK, any other dialog (folder browser) is closed.</summary>
        protected void Ui(Action body, int minutes = 5)
        {
            Sta(() =>
            {
                Exception failure = null;
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                ThreadExceptionEventHandler thrown = (s, e) => failure = failure ?? e.Exception;
                Application.ThreadException += thrown;
                // Mono's WinForms context posts to the thread of the first control ever made (here the test thread that
                // built General for the tables), so awaits on this thread would never resume: post to this thread instead.
                WindowsFormsSynchronizationContext.AutoInstall = false;
                var marshal = new Control();
                marshal.CreateControl();
                SynchronizationContext.SetSynchronizationContext(new ThisThread(marshal));
                var answer = new System.Windows.Forms.Timer { Interval = 100 };
                answer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        lock (Seen) Seen.Add(box.GetType().Name + ":" + box.Text + ":" + string.Join("|", box.GetType()
                            .GetFields(Members).Where(f => f.FieldType == typeof(string)).Select(f => f.GetValue(box))));
                        var text = box.GetType().GetField("msgbox_text", Members)?.GetValue(box) as string;
                        if (box is FailedChargeJobsForm) text = box.Text + ": " + box.Controls.OfType<DataGridView>().Single().Rows.Count;
                        if (text != null) lock (Said) Said.Add(text);
                        var buttons = box.Controls.OfType<Button>().ToList();
                        var yes = buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "Yes") ?? buttons.FirstOrDefault(b => b.Text.Replace("&", "") == "OK");
                        if (text != null && yes != null) yes.PerformClick(); else box.Close();
                    }
                };
                answer.Start();
                try { body(); }
                catch (Exception ex) { failure = failure ?? ex; }
                answer.Stop();
                Application.ThreadException -= thrown;
                WindowsFormsSynchronizationContext.AutoInstall = true;
                if (failure != null) throw new Exception("dialogs: " + string.Join(" | ", Said), failure);
            }, minutes);
        }

        /// <summary>Opens a new T, runs the steps on it, and returns the dialogs seen.</summary>
        protected List<string> OnScreen<T>(Action<T> steps) where T : Form, new()
        {
            Ui(() => { using (var form = Open(new T())) steps(form); }, 3);
            return Seen;
        }

        private sealed class ThisThread : SynchronizationContext
        {
            private readonly Control _marshal;
            public ThisThread(Control marshal) { _marshal = marshal; }
            public override void Post(SendOrPostCallback d, object state) => _marshal.BeginInvoke(d, state);
        }

        /// <summary>Waits (pumping) for the next message box and returns its text, or null.</summary>
        protected string Answered(int seconds = 30)
        {
            for (var until = DateTime.Now.AddSeconds(seconds); DateTime.Now < until; Pump(50))
                lock (Said)
                    if (Said.Count > 0) { var text = Said[0]; Said.RemoveAt(0); return text; }
            return null;
        }

        /// <summary>Waits for the next message boxes and checks that each starts with the text given.</summary>
        protected void Expect(params string[] starts)
        {
            foreach (var start in starts) Assert.StartsWith(start, Answered(60));
        }

        /// <summary>Waits (pumping) until a message box with exactly this text has been shown.</summary>
        protected void WaitFor(string box)
        {
            Until(() => { lock (Said) return Said.Contains(box); }, 30);
        }

        protected static void Until(Func<bool> done, int seconds = 60)
        {
            for (var until = DateTime.Now.AddSeconds(seconds); !done(); Pump(50))
                Assert.True(DateTime.Now < until, "timed out waiting for the screen");
        }

        protected static void Pump(int milliseconds = 300)
        {
            for (var until = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < until; Thread.Sleep(10)) Application.DoEvents();
        }

        protected static T Open<T>(T form) where T : Form
        {
            form.Show();
            Pump();
            return form;
        }

        /// <summary>A field of the owner or of a type it derives from, public or not.</summary>
        protected static T Get<T>(object owner, string name)
        {
            for (var type = owner.GetType(); ; type = type.BaseType)
            {
                var field = type.GetField(name, Members);
                if (field != null) return (T)field.GetValue(owner);
            }
        }

        protected static void Set(object owner, string control, string text) => Get<Control>(owner, control).Text = text;

        /// <summary>Calls a method of the owner by name (a handler gets a null sender and empty arguments), then pumps once.</summary>
        protected static void Invoke(object owner, string method)
        {
            var info = owner.GetType().GetMethod(method, Members);
            var arguments = new object[][] { null, new object[] { EventArgs.Empty }, new object[] { null, EventArgs.Empty } }[info.GetParameters().Length];
            try { info.Invoke(owner, arguments); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
            Application.DoEvents();
        }

        /// <summary>Raises the control's Click (its own handlers, hidden controls too), then pumps the events they started.</summary>
        protected static void Click(object form, string control)
        {
            typeof(Control).GetMethod("OnClick", Members).Invoke(Get<Control>(form, control), new object[] { EventArgs.Empty });
            Pump();
        }

        /// <summary>Runs a program and checks that it succeeds.</summary>
        protected static void Sh(string file, string arguments)
        {
            using (var p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false }))
            {
                p.WaitForExit();
                Assert.Equal(0, p.ExitCode);
            }
        }

        /// <summary>Starts a server and waits until it accepts connections on the port.</summary>
        protected static Process Serve(ProcessStartInfo start, int port, int seconds = 30)
        {
            var server = Process.Start(start);
            for (var until = DateTime.Now.AddSeconds(seconds); ; Thread.Sleep(100))
                try { using (new TcpClient("127.0.0.1", port)) return server; }
                catch (SocketException) when (DateTime.Now < until) { }
        }

        /// <summary>A pyftpdlib server on a free loopback port, user u / password p, writable root.</summary>
        protected sealed class FtpServer : IDisposable
        {
            private readonly Process _process;
            public int Port { get; }

            public FtpServer(string root)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                _process = Serve(new ProcessStartInfo("/usr/bin/python3", $"-m pyftpdlib -i 127.0.0.1 -p {Port} -w -d \"{root}\" -u u -P p") { UseShellExecute = false }, Port);
            }

            public void Dispose()
            {
                _process.Kill();
                _process.WaitForExit(5000);
            }
        }
    }
}
