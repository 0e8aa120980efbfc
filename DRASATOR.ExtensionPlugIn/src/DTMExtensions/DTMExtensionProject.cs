/*
 * Exposes project saving to DTMs through two project interfaces whose explicit Save members all
 * block on the kernel's asynchronous SaveProjectAsync. A parameterless Save uses the file path
 * given at construction, which stays null with the one-argument constructor. The named overloads
 * pass their argument on unchanged.
 */
using DRASATOR.IDTMLib.DTMExtension;

using PWID.Interfaces;

using System.Threading.Tasks;

using static Quanevel.PlugInHelper.QuanevelExtensions;

namespace DRASATOR.ExtensionPlugIn.DTMExtensions
{
  using IProject = ComInterfaces.IProject;
  using IDTMProject = DRASATOR.IDTMLib.DTMExtension.IProject;

  public class DTMExtensionProject : IDTMProject, IProject
  {
    private readonly string mPathProjectFile;
    private readonly IQuaneVelKernel mKernel;

    public DTMExtensionProject(IQuaneVelKernel kernel)
    {
      mKernel = kernel;
    }

    public DTMExtensionProject(IQuaneVelKernel kernel, string pathProjectFile)
        : this(kernel)
    {
      mPathProjectFile = pathProjectFile;
    }

    #region IDTMProject
    bool IDTMProject.Save()
    {
      // Blocks the calling thread until the save task completes; GetResult rethrows a failure from
      // the task directly rather than wrapped in an AggregateException.
      return SaveAsync().GetAwaiter().GetResult();
    }

    bool IDTMProject.Save(string projectFile)
    {
      return SaveByNameAsync(projectFile).GetAwaiter().GetResult();
    }
    #endregion

    #region IProject
    bool IProject.Save()
    {
      return SaveAsync().GetAwaiter().GetResult();
    }

    bool IProject.SaveByName(string projectFile)
    {
      return SaveByNameAsync(projectFile).GetAwaiter().GetResult();
    }
    #endregion

    private Task<bool> SaveAsync()
    {
      return SaveByNameAsync(mPathProjectFile);
    }

    private Task<bool> SaveByNameAsync(string projectFile)
    {
      return mKernel.Action.SaveProjectAsync(projectFile, false);
    }
  }
}
