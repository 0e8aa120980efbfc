// Stands in for the devices (pump controls, PumpDrive) on a serial line: opens the device end of a
// socat pty pair and answers the comm DTM's serial protocols from a parameter table.
// Usage: mono DeviceSimulator.exe <device end of the pty pair> <table file>
// A frame is what arrives before a pause on the line. "$" starts a service protocol frame; any
// other frame is Modbus RTU: Modbus frames for an address the table does not list are not
// answered, nor are frames with a bad CRC.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace DeviceSimulator
{
    static class Program
    {
        const int PauseMs = 20;

        static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: DeviceSimulator <device end of the pty pair> <table file>");
                return 2;
            }
            var table = DeviceTable.Load(args[1]);
            using (var line = new FileStream(args[0], FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1))
            {
                var received = new List<byte>();
                DateTime last = DateTime.Now;
                var reader = new Thread(() =>
                {
                    var buffer = new byte[4096];
                    int n;
                    while ((n = line.Read(buffer, 0, buffer.Length)) > 0)
                        lock (received) { received.AddRange(buffer.Take(n)); last = DateTime.Now; }
                }) { IsBackground = true };
                reader.Start();
                Console.WriteLine($"DeviceSimulator: {args[1]} on {args[0]} ({table.Params.Count} parameters, {table.Registers.Count} registers)");
                while (reader.IsAlive)
                {
                    Thread.Sleep(5);
                    byte[] frame;
                    lock (received)
                    {
                        if (received.Count == 0 || (DateTime.Now - last).TotalMilliseconds < PauseMs) continue;
                        frame = received.ToArray();
                        received.Clear();
                    }
                    byte[] reply = null;
                    try { reply = Answer(table, frame); }
                    catch (Exception ex) { Console.Error.WriteLine("request " + BitConverter.ToString(frame) + " not answered: " + ex.Message); }
                    if (reply == null) continue;
                    line.Write(reply, 0, reply.Length);
                    line.Flush();
                }
            }
            return 0;
        }

        static byte[] Answer(DeviceTable t, byte[] frame)
        {
            // A binary block of the service protocol's firmware download follows its request.
            if (ServiceProtocol.ExpectsBlock) return ServiceProtocol.Block(frame);
            // Only a device with a product id (fc 15) speaks the service protocol.
            if (frame[0] == '$') return t.ProductId.Length == 0 ? null : ServiceProtocol.Handle(t, frame);
            int n = frame.Length - 2;
            if (n < 2 || DeviceTable.Crc16(frame, n, 0xFFFF) != (frame[n] | frame[n + 1] << 8))
            {
                Console.Error.WriteLine("Modbus CRC not valid, ignored: " + BitConverter.ToString(frame));
                return null;
            }
            if (!t.Addresses.Contains(frame[0])) return null;
            var f = frame.Take(n).ToArray();
            Console.WriteLine("Modbus: " + BitConverter.ToString(f));
            switch (f[1])
            {
                case 0x2B: return DrasatorModbus.Identification(t, f);
                // DRASATOR Modbus and Service/M share these codes; Service/M has a device number byte more.
                case 0x41: return n == 5 ? DrasatorModbus.Handle(t, f, 3, true) : ServiceM.Handle(t, f);
                case 0x44: return n == 6 ? DrasatorModbus.Handle(t, f, 3, true) : ServiceM.Handle(t, f);
                case 0x42: return n == 7 + f[6] ? DrasatorModbus.Handle(t, f, 3, true) : ServiceM.Handle(t, f);
                case 0x48: return ServiceM.Handle(t, f);
                case 0x64: case 0x65: return ServiceMServices.Handle(t, f);
                default: return ReelModbus.Handle(t, f);
            }
        }
    }
}
