/*
 * Immutable snapshot of installer progress: a message, an overall percentage, a package id and
 * that package's percentage. Each With method copies every other field into a new instance with
 * one field replaced. If the new value equals the current one, it returns the same instance
 * instead, so an unchanged update keeps the same reference.
 */
namespace DRASATOR.Servicetool.Setup.Installer
{
    public class InstallProgress
    {
        /// <summary>
        /// Default snapshot with a null message, a null id and both percentages at zero. It can be
        /// shared because every property is get-only.
        /// </summary>
        public static readonly InstallProgress Empty = new InstallProgress();

        public InstallProgress(string message = null, int overallProgress = 0, string packageId = null,
            int packageProgress = 0)
        {
            this.Message = message;
            this.OverallProgress = overallProgress;
            this.PackageId = packageId;
            this.PackageProgress = packageProgress;
        }

        public string Message { get; }

        public int OverallProgress { get; }

        public string PackageId { get; }

        public int PackageProgress { get; }

        public InstallProgress WithPackageProgress(int packageProgress)
        {
            if (packageProgress == this.PackageProgress)
            {
                return this;
            }

            return new InstallProgress(Message, OverallProgress, PackageId, packageProgress);
        }

        public InstallProgress WithOverallProgress(int overallProgress)
        {
            if (overallProgress == OverallProgress)
            {
                return this;
            }

            return new InstallProgress(Message, overallProgress, PackageId, PackageProgress);
        }

        public InstallProgress WithPackageId(string packageId)
        {
            if (packageId == PackageId)
            {
                return this;
            }

            return new InstallProgress(Message, OverallProgress, packageId, PackageProgress);
        }

        public InstallProgress WithMessage(string message)
        {
            // String == compares by value, so an equal message held in a different string object
            // still returns this instance.
            if (message == Message)
            {
                return this;
            }

            return new InstallProgress(message, OverallProgress, PackageId, PackageProgress);
        }
    }
}
