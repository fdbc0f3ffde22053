// Stands in for the Netduino's .NET Micro Framework runtime: Debug.Print writes to standard output.
using System;

namespace Microsoft.SPOT
{
    public static class Debug
    {
        public static void Print(string text)
        {
            Console.WriteLine(text);
        }
    }
}
