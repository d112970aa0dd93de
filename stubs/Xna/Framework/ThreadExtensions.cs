// Stand-in for XNA 3.1 (Xbox 360 Thread.SetProcessorAffinity): a no-op, there are no Xbox cores to pick.
namespace System.Threading
{
    public static class ThreadExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
