namespace EVVEZO
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
        }
    }
}
