/*
 * Wraps a StreamReader's base stream in a BinaryReader so that raw bytes can be read in chunks
 * clamped to what is left. It also reports the total and remaining length and closes the stream
 * through Close or Dispose.
 */
using System;
using System.IO;

namespace DRASATOR.CommDTM.PumpDrive.Firmware
{
    class BinaryFile : IDisposable
    {
        private BinaryReader Reader;

        public BinaryFile(StreamReader sr)
        {
            this.Reader = new BinaryReader(sr.BaseStream);
        }
        public void Dispose()
        {
            this.Close();
        }

        public void Close()
        {
            this.Reader.Close();
        }
        public long Remaining
        {
            get
            {
                return this.Reader.BaseStream.Length - this.Reader.BaseStream.Position;
            }
        }
        public long Size
        {
            get
            {
                return this.Reader.BaseStream.Length;
            }
        }
        public byte[] Read(int nbytes)
        {
            // A request past the end returns only what is left, so asking for 100 bytes with 30
            // remaining yields 30, and reading at the end yields an empty array.
            if ( nbytes > this.Remaining)
            { 
                nbytes = (int) this.Remaining;
            }

            return this.Reader.ReadBytes(nbytes);
        }
    }
}
