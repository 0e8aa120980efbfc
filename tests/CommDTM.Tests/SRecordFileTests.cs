using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using DRASATOR.CommDTM.Firmware;
using DRASATOR.CommDTM.Firmware.Worksteps;
using Ixmetia.Common.Localization;
using NUnit.Framework;

namespace CommDTM.Tests
{
    public class SRecordFileTests
    {
        private static DRASATOR.CommDTM.PumpControl.Firmware.SRecordFile Load(string text, out bool ok)
        {
            var file = new DRASATOR.CommDTM.PumpControl.Firmware.SRecordFile("fw.s19");
            ok = file.Load(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text))));
            return file;
        }

        [Test]
        public void ReadsHeaderDataAndStartRecords()
        {
            // S0: module name "PUMPCTRL  " (10 bytes), version 2, revision 7, then data and start records.
            var file = Load("S0120000" + "50554D504354524C2020" + "0207" + "00\n" +
                            "S2080100000102030400\n" +
                            "S9030000FC\n", out bool ok);

            Assert.That(ok, Is.True);
            Assert.That(file.Count, Is.EqualTo(3));
            Assert.That(file[1].Info, Is.EqualTo(SRecord.RecordInfo.Memory));
            Assert.That(file[1].Address, Is.EqualTo(0x010000));
            Assert.That(file[1].Data, Is.EqualTo(new byte[] { 1, 2, 3, 4 }));
            Assert.That(file[2].Info, Is.EqualTo(SRecord.RecordInfo.StartAddress));
            Assert.That(file.FirmwareFileInfo.VersionNumber, Is.EqualTo(2));
            Assert.That(file.FirmwareFileInfo.RevisionNumber, Is.EqualTo(7));
        }

        [Test]
        public void AnUnknownRecordTypeFailsTheLoad()
        {
            Load("S2080100000102030400\nX5030000FC\n", out bool ok);
            Assert.That(ok, Is.False);
        }

        [Test]
        public void ARecordEndingOnTheLastAddressOfTheRangeIsTakenIntoTheImage()
        {
            var file = new DRASATOR.CommDTM.PumpDrive.Firmware.SRecordFile("fw.s19");
            file.Load(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes("S2080100000102030400\n"))));

            var image = new DRASATOR.CommDTM.PumpDrive.Firmware.FWFile(file, 0x010000, 0x010003, true);

            Assert.That(image.Data, Is.EqualTo(new byte[] { 1, 2, 3, 4 }));
        }

        [Test]
        public void VersionDatesCompareByDayMonthYearWhateverTheCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var workstep = new WorkstepFirmware(new LocalizationManager(), null, "fw", 1, null, null, null, 0, "", "", false);

                // File of 1 Jan 2021 against a device of 2 Jan 2020.
                Assert.That(workstep.CompareSoftwareVersion("A010121", "A020120"), Is.EqualTo(UpToDateState.FileIsNewer));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
