// The program's entry point.
using System;

namespace VSOnlineCE
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            new Application().Run();
        }
    }
}
