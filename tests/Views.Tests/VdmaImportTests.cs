using System.IO;
using System.IO.Compression;
using System.Text;
using DRASATOR.VdmaImport.Infrastucture.Workers;
using NUnit.Framework;

namespace Views.Tests
{
    [TestFixture]
    public class VdmaImportTests
    {
        // A data sheet as the view reads it: item number in column A, value in column H.
        static string WriteSheet(params (int item, string value)[] rows)
        {
            var data = new StringBuilder("<row r=\"1\"><c r=\"A1\" t=\"inlineStr\"><is><t>Item</t></is></c></row>");
            for (int i = 0; i < rows.Length; i++)
                data.Append($"<row r=\"{i + 2}\"><c r=\"A{i + 2}\"><v>{rows[i].item}</v></c>{(rows[i].value == null ? "" : $"<c r=\"H{i + 2}\"><v>{rows[i].value}</v></c>")}</row>");
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                void Part(string name, string xml) { using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write(xml); }
                Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                Part("_rels/.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Part("xl/workbook.xml", $"<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"{rel}\"><sheets><sheet name=\"VDMA\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>");
                Part("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                Part("xl/worksheets/sheet1.xml", $"<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>{data}</sheetData></worksheet>");
            }
            return path;
        }

        [Test]
        public void FormulaValuesComeFromTheDataSheet()
        {
            string file = WriteSheet((675, "0"), (676, "60"), (666, "50"), (667, "-0.1"), (668, null), (669, null), (670, null), (671, null), (672, null), (300, "42"));
            try
            {
                var vdma = new VdmaProvider();
                var sheet = vdma.GetVdmaParametersDictionary(file);
                Assert.IsEmpty(vdma.Errors);
                Assert.AreEqual(10, sheet.Count);

                var spec = new SpecProvider(new SerializationHelper()).GetSpecItems("DRASATOR.VdmaImport.Resources.Spec.xml");
                var values = new ParameterValuesProvider(spec, sheet);
                Assert.AreEqual(10.0, values.CalculateParameterValue("3-4-1-2").Value, 1e-9);  // Q1 = 675 + (676 - 675) / 6
                Assert.AreEqual(49.0, values.CalculateParameterValue("3-4-2-2").Value, 1e-9);  // H1 = 666 + 667 * Q1, empty 668..672 count 0
                Assert.AreEqual(42.0, values.CalculateParameterValue("3-4-4").Value, 1e-9);
                Assert.IsEmpty(values.Errors);

                // the shaft power items (678...) are not in the sheet: no value, one error
                Assert.IsNull(values.CalculateParameterValue("3-4-3-2"));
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
                Assert.AreEqual("1", vdma.GetVdmaParametersDictionary(file)[300]);
                Assert.AreEqual(1, vdma.Errors.Count);
            }
            finally { File.Delete(file); }
        }
    }
}
