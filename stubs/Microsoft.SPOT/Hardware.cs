// Stands in for the Netduino's .NET Micro Framework runtime: its pins (Microsoft.SPOT.Hardware).
// An output pin prints each state written to it; the button is read from standard input,
// each line typed being one press.
using System;
using System.Threading;

namespace Microsoft.SPOT.Hardware
{
    public static class Cpu
    {
        public enum Pin
        {
            GPIO_Pin4 = 4
        }
    }

    public class Port
    {
        public enum ResistorMode
        {
            Disabled
        }
    }

    public class OutputPort
    {
        readonly Cpu.Pin pin;

        public OutputPort(Cpu.Pin pin, bool initialState)
        {
            this.pin = pin;
        }

        public void Write(bool state)
        {
            Console.WriteLine("pin " + (int)pin + ": " + state);
        }
    }

    public class InputPort
    {
        static int presses;

        public InputPort(Cpu.Pin pin, bool glitchFilter, Port.ResistorMode resistor)
        {
            new Thread(() =>
            {
                while (Console.In.ReadLine() != null) Interlocked.Increment(ref presses);
            }) { IsBackground = true }.Start();
        }

        // The button reads false while pressed: once for each line read.
        public bool Read()
        {
            if (Volatile.Read(ref presses) == 0) return true;
            Interlocked.Decrement(ref presses);
            return false;
        }
    }
}
