/*
 * Starts the Windows Forms message loop on an STA thread, showing Form1.
 */
namespace PeltaTix
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.Run(new Form1());
        }
    }
}
