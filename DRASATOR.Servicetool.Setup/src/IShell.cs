using System.Threading.Tasks;

namespace DRASATOR.Servicetool.Setup
{
    /// <summary>
    /// What the view models and the engine ask of the host: questions to the user, errors, shutdown.
    /// </summary>
    public interface IShell
    {
        void InvokeShutdown();

        Task ShowErrorMessageAsync(string message);

        bool AskUserToCancelSetup();

        bool AskUserToPerformReboot();
    }
}
