// Stand-in for the parts of Mono.Android that CYTAREX's Android head calls; no Android SDK can be
// had here. The phone in stubs/Phone creates the activities and runs the main looper.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace Android.App
{
    public class Activity
    {
        public Content.Res.AssetManager Assets { get; } = new Content.Res.AssetManager();

        protected virtual void OnCreate(OS.Bundle savedInstanceState)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle
    {
    }

    /// <summary>
    /// The main thread's message queue: work posted from any thread runs when the phone loops.
    /// </summary>
    public sealed class Looper : SynchronizationContext
    {
        readonly ConcurrentQueue<Action> messages = new ConcurrentQueue<Action>();

        public static Looper MainLooper { get; private set; }

        public Thread Thread { get; private set; }

        /// <summary>
        /// Makes the calling thread the main thread, with an empty queue.
        /// </summary>
        public static void Prepare()
        {
            MainLooper = new Looper { Thread = Thread.CurrentThread };
            SetSynchronizationContext(MainLooper);
        }

        public void Post(Action action) => messages.Enqueue(action);

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        /// <summary>
        /// Runs every queued message, and those that they queue, on the calling (main) thread.
        /// </summary>
        public void RunPending()
        {
            while (messages.TryDequeue(out var message))
            {
                message();
            }
        }
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        /// <summary>
        /// Opens a file of the app's Assets folder, which the build puts beside the app.
        /// </summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(AppContext.BaseDirectory, "Assets", fileName));
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName) => FullName = fullName;

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// Android renumbers the resources of referenced libraries here; the app has none.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
