// Stand-in for the maker's application framework: workspaces (Torderel.Framework.PresentationModel.Workspaces).
namespace Torderel.Framework.PresentationModel.Workspaces
{
    /// <summary>A place where smart parts are shown.</summary>
    public interface IWorkspace
    {
    }

    /// <summary>The program's main window as a workspace.</summary>
    public interface IShellWorkspace : IWorkspace
    {
    }
}
