/*
 * Job file storage contract. Init sets it up with a storage type, a directory and a base file
 * name, which match its three read-only properties. The storage is then opened and closed, and
 * files are added one by one, each with a flag saying whether its source should be deleted after
 * storing.
 */
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.IBaseLib.Constants;

namespace DRASATOR.DlStKit.IBaseLib.Storage
{
	/// <summary>
	/// Summary of JobFilesStorageType.
	/// </summary>
    public enum JobFilesStorageType
    {
        Simple         = 0,
        OrderDirectory = 1,
        ZipArchive     = 2
    }

	/// <summary>
	/// Summary for IJobStorage
	/// </summary>
    public interface IJobStorage
    {
        JobFilesStorageType StorageType { get; }
        string              StorageBaseFileName { get; }
        string              StorageDirectory { get; }

        int Init(JobFilesStorageType StorageTyp, string Directory, string StorageBaseFileName);
        int Open();
        int Close();
        int AddToStorageList(string FilePath, bool bDeleteSourceAfterStorage);
    }
}
