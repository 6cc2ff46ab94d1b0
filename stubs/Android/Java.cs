// Stand-in for the Java side that Xamarin.Android binds (Java.Lang, Java.IO): plain .NET types
// with the members the app calls. No Java VM runs here.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public class Throwable : Exception
    {
        public Throwable(string message) : base(message)
        {
        }

        public void PrintStackTrace()
        {
            // This stub prints to standard output and shows the .NET trace. Java's printStackTrace
            // writes to the standard error stream.
            Console.WriteLine(GetType().FullName + ": " + Message + Environment.NewLine + StackTrace);
        }
    }

    public class IllegalArgumentException : Throwable
    {
        public IllegalArgumentException(string message) : base(message)
        {
        }
    }

    /// <summary>A thread whose work the host counts as pending until it ends.</summary>
    public class Thread
    {
        private readonly System.Threading.Thread _thread;

        public Thread(Action runnable)
        {
            _thread = new System.Threading.Thread(() =>
            {
                try
                {
                    runnable();
                }
                catch (System.Exception e)
                {
                    Console.WriteLine("FATAL EXCEPTION in thread: " + e);
                }
                finally
                {
                    Android.App.Host.EndWork();
                }
            }) { IsBackground = true };
        }

        public void Start()
        {
            Android.App.Host.BeginWork();
            _thread.Start();
        }

        public static void Sleep(long millis)
        {
            System.Threading.Thread.Sleep((int)millis);
        }
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            AbsolutePath = System.IO.Path.GetFullPath(path);
        }

        public string AbsolutePath { get; }
    }
}
