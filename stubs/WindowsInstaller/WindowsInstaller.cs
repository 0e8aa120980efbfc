// Stands in for the Windows Installer automation type library (interop types) as DTMSetup
// calls it. Interfaces only: the installer object comes from COM (ProgId "WindowsInstaller.Installer"),
// which Mono can't activate, so nothing implements them here. Constants stays in DTMSetup itself.
using System.Collections;

namespace WindowsInstaller
{
    public enum MsiOpenDatabaseMode
    {
        msiOpenDatabaseModeReadOnly = 0
    }

    public enum MsiUILevel
    {
        msiUILevelNone = 2,
        msiUILevelFull = 5
    }

    public interface Installer
    {
        MsiUILevel UILevel { get; set; }
        StringList Products { get; }
        string get_ProductInfo(string Product, string Attribute);
        StringList get_RelatedProducts(string UpgradeCode);
        Database OpenDatabase(string DatabasePath, object OpenMode);
        Record CreateRecord(int Count);
        void InstallProduct(string PackagePath, string PropertyValues);
    }

    public interface Database
    {
        View OpenView(string Sql);
    }

    public interface View
    {
        void Execute(Record Params);
        Record Fetch();
    }

    public interface Record
    {
        string this[int Field] { get; set; }
    }

    public interface StringList : IEnumerable
    {
        int Count { get; }
        string this[int Index] { get; }
    }
}
