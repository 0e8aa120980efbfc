/*
 * A fake serial driver for tests. Each Send records a copy of the frame in Sent and queues
 * whatever bytes the test's answer function returns, and Receive hands out those queued bytes.
 * When the answer is null nothing is queued, so the next Receive returns 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.DTMLib.Communication;
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Parameter;

namespace CommDTM.Tests
{
    /// <summary>A driver whose "device" answers each sent frame with the bytes the test gives.</summary>
    class FakeDevice : IDriverTransaction2
    {
        private readonly Queue<byte> mRx = new Queue<byte>();
        private readonly Func<byte[], byte[]> mAnswer;
        public readonly List<byte[]> Sent = new List<byte[]>();

        public FakeDevice(Func<byte[], byte[]> answer) { mAnswer = answer; }

        public event BeforeExecutingIORequestDelegate BeforeExecutingIOReqeust { add { } remove { } }
        public bool Open() => true;
        public void Close() { }
        public bool IsOpen => true;
        public void Purge() => mRx.Clear();

        public int Send(byte[] buffer)
        {
            Sent.Add(buffer.ToArray());
            foreach (var b in mAnswer(buffer) ?? new byte[0]) mRx.Enqueue(b);
            return buffer.Length;
        }

        public int Receive(byte[] buffer, int timeoutBetweenRetries, int maxTimeout)
        {
            // Returns at once with whatever is queued, up to the buffer's length, and ignores both
            // timeouts. For example, 10 queued bytes and a 4-byte buffer give 4 bytes now and the
            // other 6 on later calls.
            int n = 0;
            while (n < buffer.Length && mRx.Count > 0) buffer[n++] = mRx.Dequeue();
            return n;
        }

        /// <summary>The frame with its Modbus RTU CRC appended, low byte first.</summary>
        public static byte[] WithCrc(params byte[] frame)
            => frame.Concat(IOFrame.CalculateCRC(frame)).ToArray();

        public static ProtocolSettings Settings => new ProtocolSettings(10, 100, 0, 1);
    }
}
