/*
 * Holds one Windows Installer constant, equal to Int32.MinValue.
 */
namespace WindowsInstaller
{
    public enum Constants
    {
        msiDatabaseNullInteger = -2147483648
    }
}
