/*
 * Builds minimal single-sheet xlsx packages in temporary files and reads them through the VDMA
 * import. VdmaProvider turns each sheet into an item-number-to-value dictionary, and
 * ParameterValuesProvider combines that dictionary with the embedded Spec.xml to compute parameter
 * values. The first test traces the formula results, and the second checks that a repeated item
 * number is reported. The third feeds a computed value through a ParameterViewModel into the edit
 * data set built from the inline device description. Each test deletes its sheet in a finally
 * block.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.VdmaImport;
using DRASATOR.VdmaImport.Infrastucture.Workers;
using Ixmetia.DTMKit.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.IDTMKitRemote;
using NUnit.Framework;

namespace Views.Tests
{
    [TestFixture]
    public class VdmaImportTests
    {
        // A data sheet as the view reads it: item number in column A, value in column H.
        static string WriteSheet(params (int item, string value)[] rows)
        {
            // Row 1 is a header holding the inline string "Item", so the data rows start at row 2.
            var data = new StringBuilder("<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Item</t></is></c></row>");
            for (int i = 0; i < rows.Length; i++)
                data.Append($"<row r=\"{i + 2}\"><c r=\"A{i + 2}\"><v>{rows[i].item}</v></c>{(rows[i].value == null ? "" : $"<c r=\"H{i + 2}\"><v>{rows[i].value}</v></c>")}</row>");
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            // The path is random under the temp folder, and the caller must delete the file.
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Writes one zip entry, and disposing the writer closes the entry stream before
                // the next entry is created.
                void Part(string name, string xml) { using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(xml); }
                // Declares the content types of the workbook part and the worksheet part, so the
                // package opens as a spreadsheet.
                Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Part("_rels/.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                // The workbook names a single sheet "VDMA" and links it through relationship r1.
                Part("xl/workbook.xml", $"<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"{rel}\"><sheets><sheet name=\"VDMA\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>");
                Part("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Part("xl/worksheets/sheet1.xml", $"<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>{data}</sheetData></worksheet>");
            }
            return path;
        }

        [Test]
        public void FormulaValuesComeFromTheDataSheet()
        {
            // The five null rows 668 to 672 stay in the sheet as empty items.
            string file = WriteSheet((675, "0"), (676, "60"), (666, "50"), (667, "-0.1"), (668, null), (669, null), (670, null), (671, null), (672, null), (300, "42"));
            try
            {
                var vdma = new VdmaProvider();
                var sheet = vdma.GetVdmaParametersDictionary(file);
                Assert.IsEmpty(vdma.Errors);
                // Rows without a value still count, which gives 10 entries for 10 rows.
                Assert.AreEqual(10, sheet.Count);

                var spec = new SpecProvider(new SerializationHelper()).GetSpecItems("DRASATOR.VdmaImport.Resources.Spec.xml");
                var values = new ParameterValuesProvider(spec, sheet);
                // 0 + (60 - 0) / 6 = 10.
                Assert.AreEqual(10.0, values.CalculateParameterValue("3-4-1-2").Value, 1e-9);  // Q1 = 675 + (676 - 675) / 6
                // 50 + (-0.1 * 10) = 49.
                Assert.AreEqual(49.0, values.CalculateParameterValue("3-4-2-2").Value, 1e-9);  // H1 = 666 + 667 * Q1, empty 668..672 count 0
                // The value is item 300 taken directly.
                Assert.AreEqual(42.0, values.CalculateParameterValue("3-4-4").Value, 1e-9);
                Assert.IsEmpty(values.Errors);

                // the shaft power items (678...) are not in the sheet: no value, one error
                Assert.IsNull(values.CalculateParameterValue("3-4-3-2"));
                // The missing shaft power items add exactly one error.
                Assert.AreEqual(1, values.Errors.Count);
            }
            finally { File.Delete(file); }
        }

        [Test]
        public void RepeatedItemNumberIsReported()
        {
            string file = WriteSheet((300, "1"), (300, "2"));
            try
            {
                var vdma = new VdmaProvider();
                // The first occurrence of item 300 is kept, and the repeat is logged as a single
                // error.
                Assert.AreEqual("1", vdma.GetVdmaParametersDictionary(file)[300]);
                Assert.AreEqual(1, vdma.Errors.Count);
            }
            finally { File.Delete(file); }
        }
        // The device's description: flow 3-4-4 shown in l/s, its default unit m3/h.
        const string Ddf = @"<DeviceDescription xmlns=""http://www.drasator.com/DDF2""><Version Version=""1.0.0"" /><Languages><Language ID=""L_en"" NameShort=""en"" /></Languages>
<Texts><Text TextId=""T_Flow""><LanguageText LanguageIDRef=""L_en"" Text=""BEP flow"" HelpText="""" /></Text></Texts>
<Definitions><DataObjects><Float32Data ID=""DO_Flow"" internalId=""0x100"" name=""Flow"" DefaultValue=""12.5"" MinValue=""0"" MaxValue=""100"" DimensionRef=""D_Flow"" />
<EnumData ID=""DO_FlowUnit"" internalId=""0x103"" name=""FlowUnit"" DefaultValue=""E_ls"" EnumerationRefID=""E_FlowUnit"" /></DataObjects>
<Enumerations><Enumeration ID=""E_FlowUnit"" Name=""FlowUnit""><Item ID=""E_m3h"" Ordinal=""0"" /><Item ID=""E_ls"" Ordinal=""1"" /></Enumeration></Enumerations>
<Dimensions><Dimension ID=""D_Flow"" Name=""Flow"" EnumDORef=""DO_FlowUnit""><Unit ID=""U_m3h"" Name=""m3/h"" Decimals=""1"" OrdinalItemRef=""E_m3h"" /><Unit ID=""U_ls"" Name=""l/s"" Factor=""0.2777778"" Decimals=""2"" OrdinalItemRef=""E_ls"" /></Dimension></Dimensions><Alerts /></Definitions>
<Device><Module><Menu><Section ID=""M"" MenuNumber=""3"" InternalID=""1"" TextIDRef=""T_Flow""><AccessRights WriteLevel=""Everybody"" /><NumeralParameter ID=""3-4-4"" MenuNumber=""3.4.4"" InternalID=""2"" TextIDRef=""T_Flow"" ParameterIDRef=""DO_Flow""><AccessRights WriteLevel=""Everybody"" /></NumeralParameter></Section></Menu></Module></Device></DeviceDescription>";

        [Test]
        public void ImportedValueIsWrittenIntoTheDataSetTheGuiHands()
        {
            var device = new DeviceInstance(true, true) { SerialNumber = "1" };
            var manager = DeviceDocument.Manager(Ddf, device);
            // The GUI hands the global edit data set; the view edits the directly connected device in it.
            var edit = manager.GlobalEditDataSet.GetDeviceDataSet(device);
            var parameter = manager.GetParameter("3-4-4");
            // The row view model edits 3-4-4 in the handed data set through the parameter's number
            // logic.
            var row = new ParameterViewModel(parameter, edit, manager.ParameterLogicFactory.GetParameterLogic<INumberLogic>(parameter), null, null);
            var spec = new SpecProvider(new SerializationHelper()).GetSpecItems("DRASATOR.VdmaImport.Resources.Spec.xml");

            string file = WriteSheet((300, "42"), (301, "150"));
            try
            {
                var sheet = new VdmaProvider().GetVdmaParametersDictionary(file);
                // 42, computed from item 300, is entered as the display input; item 301 does not
                // take part.
                row.SetDisplayValueInput(new ParameterValuesProvider(spec, sheet).CalculateParameterValue("3-4-4"));
                row.SetParameterValueFromUI();
                // written in the default unit, whatever unit the device shows
                Assert.AreEqual("m3/h", row.DisplayParameterUnit);
                // 42 is stored unconverted, compared within a 1e-4 tolerance for the float data
                // object.
                Assert.AreEqual(42.0, Convert.ToDouble(edit.GetValue(parameter.DataObject)), 1e-4);
                Assert.IsTrue(manager.GlobalEditDataSet.ExistUnsavedParameters());

                // a value above the limit is flagged and not written
                row.SetDisplayValueInput(150);
                row.SetParameterValueFromUI();
                Assert.IsFalse(row.IsValueValid);
                Assert.AreEqual(42.0, Convert.ToDouble(edit.GetValue(parameter.DataObject)), 1e-4);
            }
            finally { File.Delete(file); }
        }
    }
}
