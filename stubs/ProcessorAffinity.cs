// Stand-in for XNA's Thread.SetProcessorAffinity, which exists on the Xbox 360 only:
// on a PC the operating system places the threads, so it does nothing.
namespace System.Threading
{
    public static class ProcessorAffinityExtensions
    {
        public static void SetProcessorAffinity(this Thread thread, params int[] hardwareThreads)
        {
        }
    }
}
