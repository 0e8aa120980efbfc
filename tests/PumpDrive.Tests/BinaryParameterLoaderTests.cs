/*
 * Builds parameter binaries in memory with ParameterBinaryBuilder and parses them with
 * BinaryParameterLoader into a DeviceView for the first pump sub device. The tests then check the
 * resulting menu groups, parameters, texts and instance values. Each test gets a fresh host,
 * kernel and manager in SetUp. Load wraps the bytes in a DeviceBinary and runs Parse, which fills
 * the view and the manager's instance data. Sample gives the full layout, while the other tests
 * build smaller binaries for the scale codes and for lifting a single top menu.
 */
using System.Collections.Generic;
using System.Text;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.PumpDriveLib.Devices;
using DRASATOR.PumpDriveLib.Loader;
using Ixmetia.DTMKit.DeviceDescription;
using NUnit.Framework;
using Label = Ixmetia.Common.Localization.Label;

namespace PumpDrive.Tests
{
    /// <summary>
    /// Builds a small parameter binary in the layout the loader reads: a header of big-endian
    /// pointers, 4-byte menu records, 24-byte parameter descriptors and text blocks that start
    /// with a table of five (language, offset) entries.
    /// </summary>
    internal class ParameterBinaryBuilder
    {
        /// <summary>
        /// Records are written in the order added, each right after the previous one, with no count
        /// or separator.
        /// </summary>
        public readonly List<byte[]> Menus = new List<byte[]>();
        public readonly List<byte[]> Descriptors = new List<byte[]>();
        public string[] MenuTexts = new string[0];
        public string[] ParameterTexts = new string[0];
        public string[] ComboTexts = new string[0];
        public string[] WarningTexts = new string[0];
        public string[] AlertTexts = new string[0];
        /// <summary>
        /// Each code needs two characters, and the table in TextBlock has room for five languages.
        /// </summary>
        public string[] Languages = { "en" };

        public void Menu(int next, int child, int textId, int flags)
        {
            // Each field is a single byte, so any value above 255 keeps only its low byte.
            Menus.Add(new[] { (byte)next, (byte)child, (byte)textId, (byte)flags });
        }

        /// <summary>byte 0 type and scale, byte 1 flags, byte 3 "more follow", 4 default, 12 min, 16 max, 20 slot.</summary>
        public byte[] Descriptor(int type, int scale, int flags, bool more, uint def, uint min, uint max, int slot)
        {
            var d = new byte[24];
            // For example, type 1 with scale 0 gives 0x10 and type 0 with scale 6 gives 0x0C.
            // Bytes 2 and 8 to 11 stay zero.
            d[0] = (byte)(type << 4 | scale << 1);
            d[1] = (byte)flags;
            d[3] = (byte)(more ? 1 : 0);
            Put32(d, 4, def);
            Put32(d, 12, min);
            Put32(d, 16, max);
            // The slot is big-endian over bytes 20 and 21, so 0x4002 becomes 0x40, 0x02.
            d[20] = (byte)(slot >> 8);
            d[21] = (byte)slot;
            Descriptors.Add(d);
            // The returned array is the one stored in Descriptors, so writing into it later still
            // changes the built file.
            return d;
        }

        public byte[] Build()
        {
            // The 40 zero bytes are the header: the total length goes at offset 8 and the seven
            // pointers at offsets 12 to 39.
            var file = new List<byte>(new byte[40]);
            var pointers = new List<int>();
            pointers.Add(Append(file, Menus));
            pointers.Add(Append(file, Descriptors));
            foreach (var texts in new[] { MenuTexts, ParameterTexts, ComboTexts, WarningTexts, AlertTexts })
            {
                pointers.Add(file.Count);
                file.AddRange(TextBlock(texts));
            }
            byte[] result = file.ToArray();
            // For Sample: 3 menus of 4 bytes start at 40 and 5 descriptors of 24 bytes at 52. Text
            // blocks of 20 + 16 × count bytes then start at 172 (menus), 240 (parameters), 340
            // (combo), 392 (warnings) and 428 (alerts), for a total length of 464.
            Put32(result, 8, (uint)result.Length);
            // menu, parameter, menu text, parameter text, combo text, warning text, alert text
            for (int i = 0; i < pointers.Count; i++)
                Put32(result, 12 + i * 4, (uint)pointers[i]);
            return result;
        }

        private static int Append(List<byte> file, List<byte[]> records)
        {
            // Returns the offset where the records begin, which becomes their header pointer.
            int start = file.Count;
            records.ForEach(file.AddRange);
            return start;
        }

        private byte[] TextBlock(string[] texts)
        {
            // The first 20 bytes are the language table: five 4-byte entries, each two code
            // characters and a big-endian offset from the block start. Unused entries stay zero.
            var block = new List<byte>(new byte[20]);
            for (int l = 0; l < Languages.Length; l++)
            {
                // Offset of this language's texts. With one language and three texts, the table
                // holds 20 and the block ends at 68.
                int offset = block.Count;
                block[l * 4] = (byte)Languages[l][0];
                block[l * 4 + 1] = (byte)Languages[l][1];
                block[l * 4 + 2] = (byte)(offset >> 8);
                block[l * 4 + 3] = (byte)offset;
                foreach (string text in texts)
                {
                    var entry = new byte[16];
                    // Texts are ASCII in zero-padded 16-byte slots. After the first language each
                    // text gets an underscore and the language code, so Sub becomes Sub_de. A text
                    // longer than 16 bytes makes CopyTo throw.
                    Encoding.ASCII.GetBytes(text + (l > 0 ? "_" + Languages[l] : "")).CopyTo(entry, 0);
                    block.AddRange(entry);
                }
            }
            return block.ToArray();
        }

        private static void Put32(byte[] data, int pos, uint value)
        {
            // Big-endian, so 464 is written as 00 00 01 D0.
            data[pos] = (byte)(value >> 24);
            data[pos + 1] = (byte)(value >> 16);
            data[pos + 2] = (byte)(value >> 8);
            data[pos + 3] = (byte)value;
        }
    }

    [TestFixture]
    public class BinaryParameterLoaderTests
    {
        /// <summary>
        /// The descriptor flag that marks a parameter as used; descriptors without it are skipped.
        /// </summary>
        private const int Used = 0x08;

        private PumpDriveHost mDtm;
        private DRASATOR.DTMLib.Parameter.Manager mManager;
        private DRASATORSubDevice mPump;

        [SetUp]
        public void SetUp()
        {
            mDtm = new PumpDriveHost();
            var kernel = (DRASATOR.PumpDriveLib.Engine.Kernel)mDtm.Kernel;
            mManager = ((DRASATOR.DTMLib.Parameters)kernel.Configuration.Parameters).DRASATORManager;
            // The parsed parameters carry this sub device's NSubDev as their DeviceAddressIndex.
            mPump = kernel.DRASATORDeviceType.GetDRASATORSubDevice((int)PumpDriveSubDeviceIndexes.PUMP1);
        }

        private DeviceView Load(byte[] parameterFile)
        {
            var localization = mDtm.Kernel.Localization;
            // Parse builds the view's Group, Alarms and Warnings and stores values in the
            // manager's instance data set.
            var view = new DeviceView(mPump, "PUMP 1", new Label(localization, "PUMP 1", ""), new Label(localization, "1", ""))
            {
                Binary = new DeviceBinary { ParameterFile = parameterFile }
            };
            new BinaryParameterLoader().Parse(mManager, view);
            return view;
        }

        /// <summary>
        /// Two top menus: "Settings" with the sub menu "Motor" (a value, a combo and a string) and
        /// "Info" whose first descriptor is unused.
        /// </summary>
        private static ParameterBinaryBuilder Sample()
        {
            var b = new ParameterBinaryBuilder
            {
                MenuTexts = new[] { "Settings", "Info", "Motor" },
                ParameterTexts = new[] { "Speed", "Mode", "Name", "Unused", "Hours" },
                ComboTexts = new[] { "Off", "On" },
                AlertTexts = new[] { "Overtemp" },
                WarningTexts = new[] { "Dry run" },
            };
            // Settings points on to Info and, with flags 0, to menu 2 (Motor) as its child. Info
            // and Motor, with flags 1, point to descriptors 3 and 0, which is the tree the
            // assertions expect.
            b.Menu(1, 2, 0, 0);
            b.Menu(0, 3, 1, 1);
            b.Menu(0, 0, 2, 1);
            // value, scale code 6 (0.01), super operator (1 << 6), normal HMI use (1 << 4)
            b.Descriptor(0, 6, Used | 0x40 | 0x10, true, 1234, 0, 5000, 0x4000);
            // combo of combo texts 0 and 1, read only (HMI use 0)
            b.Descriptor(1, 0, Used, true, 1, 0, 2, 0x4002);
            // string with its value in bytes 5.., global function
            var text = b.Descriptor(2, 0, Used | 0x02, false, 0, 0, 0, 0x4004);
            // The string overlaps the default field at bytes 4 to 7, so it is copied after
            // Descriptor has written the zero default.
            Encoding.ASCII.GetBytes("ABC\0").CopyTo(text, 5);
            // With flags 0 this fourth descriptor lacks Used and is skipped. Its more byte still
            // leads on to Hours, whose more byte of 0 ends the chain.
            b.Descriptor(0, 0, 0, true, 0, 0, 0, 0x4010);
            b.Descriptor(0, 0, Used, false, 7, 0, 100, 0x4012);
            return b;
        }

        [Test]
        public void Parse_BuildsMenusAndParametersFromTheBinary()
        {
            DeviceView view = Load(Sample().Build());

            Assert.That(view.Group.Groups.Count, Is.EqualTo(2));
            var settings = (ParameterGroup)view.Group.Groups[0];
            Assert.That(settings.Label.Text.Values["en"], Is.EqualTo("Settings"));
            var motor = (ParameterGroup)settings.Groups[0];
            Assert.That(motor.Label.Text.Values["en"], Is.EqualTo("Motor"));
            Assert.That(motor.Parameters.Count, Is.EqualTo(3));

            var speed = (FactorValueParameter)motor.Parameters[0];
            // Name, third in the Motor chain, is expected as 1-3 against Speed's 1-1.
            Assert.That(speed.ID, Is.EqualTo("1-1"));
            Assert.That(speed.Label.Text.Values["en"], Is.EqualTo("Speed"));
            Assert.That(speed.SlotAddress, Is.EqualTo(0x4000));
            Assert.That(speed.DeviceAddressIndex, Is.EqualTo((uint)mPump.NSubDev));
            Assert.That(speed.ReadOnly, Is.False);
            Assert.That(System.Convert.ToInt64(speed.GetDefaultValue(0)), Is.EqualTo(1234));

            var mode = (Ixmetia.DTMKit.DeviceDescription.Parameter)motor.Parameters[1];
            Assert.That(mode.ReadOnly, Is.True);
            Assert.That(mode.Enum[1].Text.Values["en"], Is.EqualTo("On"));

            var name = (DRASATOR.DTMLib.Parameter.ParameterString)motor.Parameters[2];
            Assert.That(name.ID, Is.EqualTo("1-3"));
            // The stored value stops before the zero byte copied after ABC.
            Assert.That(mManager.InstanceDataSet.Read(name).Value, Is.EqualTo("ABC"));

            Assert.That(view.Alarms[0].Text.Values["en"], Is.EqualTo("Overtemp"));
            Assert.That(view.Warnings[0].Text.Values["en"], Is.EqualTo("Dry run"));

            // The unused descriptor is skipped but keeps its number.
            var info = (ParameterGroup)view.Group.Groups[1];
            Assert.That(info.Parameters.Count, Is.EqualTo(1));
            var hours = (Ixmetia.DTMKit.DeviceDescription.Parameter)info.Parameters[0];
            Assert.That(hours.Label.Text.Values["en"], Is.EqualTo("Hours"));
            Assert.That(hours.ID, Does.EndWith("-2"));
            Assert.That(hours.SlotAddress, Is.EqualTo(0x4012));
        }

        /// <summary>
        /// Codes 5, 6 and 7 give factors 0.001, 0.01 and 0.1 with that many decimals; code 2 gives
        /// factor 1 with none.
        /// </summary>
        [TestCase(5, 0.001, 3)]
        [TestCase(6, 0.01, 2)]
        [TestCase(7, 0.1, 1)]
        [TestCase(2, 1.0, 0)]
        public void Parse_ScaleCodeGivesFactorAndDecimals(int scale, double factor, int format)
        {
            var b = new ParameterBinaryBuilder { MenuTexts = new[] { "A", "B" }, ParameterTexts = new[] { "P" } };
            // Two top menus, so nothing is lifted; A, with flags 1, takes descriptor 0 as its
            // parameter.
            b.Menu(1, 0, 0, 1);
            b.Menu(0, 0, 1, 1);
            b.Descriptor(0, scale, Used, false, 10, 0, 100, 0x4100);

            var p = (FactorValueParameter)((ParameterGroup)Load(b.Build()).Group.Groups[0]).Parameters[0];

            Assert.That(p.Factor, Is.EqualTo(factor).Within(1e-9));
            Assert.That(p.Format, Is.EqualTo(format));
        }

        [Test]
        public void Parse_SingleTopMenuIsLiftedAndTextsCarryEveryLanguage()
        {
            // With two languages every text block carries an en and a de section, and the de texts
            // end in _de.
            var b = new ParameterBinaryBuilder { MenuTexts = new[] { "Top", "Sub" }, ParameterTexts = new[] { "P" }, Languages = new[] { "en", "de" } };
            // A single top menu whose only child is Sub.
            b.Menu(0, 1, 0, 0);
            b.Menu(0, 0, 1, 1);
            b.Descriptor(0, 0, Used, false, 1, 0, 9, 0x4200);

            DeviceView view = Load(b.Build());

            // The single top menu is replaced by its child, so Sub is the view's only group.
            Assert.That(view.Group.Groups.Count, Is.EqualTo(1));
            var sub = (ParameterGroup)view.Group.Groups[0];
            Assert.That(sub.Label.Text.Values["en"], Is.EqualTo("Sub"));
            Assert.That(sub.Label.Text.Values["de"], Is.EqualTo("Sub_de"));
        }
    }
}
