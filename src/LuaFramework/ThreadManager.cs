using System.Threading;

namespace LuaFramework
{
    /// <summary>
    /// Owns the background thread that downloads the resource update, so that the logo page can
    /// stop it on an error or a network change.
    /// </summary>
    public class ThreadManager
    {
        private static Thread mThread;

        public static void RunAsync(ThreadStart work)
        {
            AbordThread();
            mThread = new Thread(work);
            mThread.IsBackground = true;
            mThread.Start();
        }

        public static void AbordThread()
        {
            Thread thread = mThread;
            mThread = null;
            if (thread != null && thread.IsAlive)
            {
                thread.Abort();
            }
        }
    }
}
