using PWID.EventArgs;
using PWID.Enumerations;
using PWID.Interfaces;
using PWUtil5;
using System;
using System.Threading.Tasks;

using static Quanevel.PlugInHelper.PlugInHelper;

namespace Quanevel.PlugInHelper
{
	/// <summary>
	/// Provides extensions to the Quanevel API
	/// These extensions can be used in combination with the async keyword.
	/// </summary>
	public static class QuanevelExtensions
    {
		/// <summary>
		/// Adds a project node from a catalogue definition to a project asynchronously.
		/// </summary>
		/// <param name="project">The QuaneVel project the project node should be added to.</param>
		/// <param name="parentId">The ID of the parent node, or an empty ID if the new node should become a project root node.</param>
		/// <param name="catalogueId">The ID of the catalogue definition that should be added to the project as new project node.</param>
		/// <returns>The ID of the newly created project node or an empty ID if the operation failed.</returns>
		public static Task<string> AddProjectNodeFromCatalogueAsync( this IQuaneVelProject project, string parentId, string catalogueId )
        {
			// Each call passes a GUID from clsGuid.GetGuid( false ) as its first argument, so
			// every request to the frame carries its own identifier. The begin delegate receives
			// the callback and state, and the end delegate turns the completed IAsyncResult into
			// the task's result.
			return BeginEndInvokeAsync( ( asyncCallback, state ) => project.BeginAddProjectNodeFromCatalogue( clsGuid.GetGuid( false ), parentId, catalogueId, asyncCallback, state ),
										asyncResult => project.EndAddProjectNodeFromCatalogue( asyncResult ), null );
		}

		/// <summary>
		/// Returns the object pointer for the specified project node.
		/// </summary>
		/// <param name="projectNode">The related project node.</param>
		/// <returns>Returns the object pointer if the operation was successful, otherwise <c>null</c>.</returns>
		public static Task<Object> GetObjectPointerAsync( this IQuaneVelProjectNode projectNode )
        {
			// The type argument is given explicitly because the end call's return type alone fixes
			// the task as Task<Object>; the pointer obtained here is handed back through
			// ReleaseObjectPointerAsync.
			return BeginEndInvokeAsync<Object>( ( asyncCallback, state ) => projectNode.BeginGetObjectPointer( clsGuid.GetGuid( false ), asyncCallback, state ), 
										asyncResult => projectNode.EndGetObjectPointer( asyncResult ), null );
		}

		/// <summary>
		/// Moves a project node to another parent node.
		/// </summary>
		/// <param name="project">The related QuaneVel project.</param>
		/// <param name="id">The ID of the project node that should be moved.</param>
		/// <param name="newParentId">The ID of the parent node that should become the new parent node.</param>
		/// <returns><c>True</c> if the moving operation was successful, otherwise <c>False</c>.</returns>
		public static Task<bool> MoveProjectNodeAsync( this IQuaneVelProject project, string id, string newParentId )
        {
			// The task result is whatever EndMoveProjectNode returns, so a refused move appears as
			// false rather than as an exception.
			return BeginEndInvokeAsync( ( asyncCallback, state ) => project.BeginMoveProjectNode( clsGuid.GetGuid( false ), id, newParentId, asyncCallback, state ),
										asyncResult => project.EndMoveProjectNode( asyncResult ), null );
		}

		/// <summary>
		/// Registers an external data type to the kernel's common object store.
		/// </summary>
		/// <typeparam name="T">The data type being registered.</typeparam>
		/// <param name="kernel">The related kernel </param>
		/// <returns><c>True</c> if the registration operation was successful, otherwise <c>False</c>.</returns>
		public static Task<bool> RegisterTypeAsync<T>( this IQuaneVelKernel kernel )
        {
			// Only typeof( T ) is passed, so the registration depends on the type argument at the
			// call site and not on any instance.
			return BeginEndInvokeAsync( ( asyncCallback, state ) => kernel.BeginRegisterType( typeof( T ), asyncCallback, state ),
										asyncResult => kernel.EndRegisterType( asyncResult ), null );
		}

		/// <summary>
		/// Releases the object pointer for the specified project node.
		/// </summary>
		/// <param name="projectNode">The related project node.</param>
		/// <returns><c>True</c> if the operation was successful, otherwise <c>False</c>.</returns>
		public static Task<bool> ReleaseObjectPointerAsync( this IQuaneVelProjectNode projectNode )
        {
			return BeginEndInvokeAsync( ( asyncCallback, state ) => projectNode.BeginReleaseObjectPointer( clsGuid.GetGuid( false ), asyncCallback, state ),
										asyncResult => projectNode.EndReleaseObjectPointer( asyncResult ), null );
        }
		/// <summary>
		/// Saves the project without creating a new project file.
		/// </summary>
		/// <param name="pwAction">The QuaneVel action related to the project that should be saved.</param>
		/// <param name="name">The name of the project.</param>
		/// <param name="safeCopy">
		/// <c>False</c> if the project should be saved as new project and future saving operations are related to this new project, <c>True</c> if a copy should be saved and future saving operations are related to the opened project.
		/// </param>
		/// <returns><c>True</c> if the saving operation was successful, otherwise <c>False</c></returns>
		public static Task<bool> SaveProjectAsync( this IQuaneVelAction pwAction, string name, bool safeCopy = false )
        {
			// The callback parameters are named differently here, but the pattern is the same: the
			// end delegate runs once the frame signals completion.
			return BeginEndInvokeAsync( ( callback, state ) => pwAction.BeginSaveProject( clsGuid.GetGuid( false ), name, safeCopy, callback, state ),
										asyncResult => pwAction.EndSaveProject( asyncResult ), null );

		}
		/// <summary>
		/// Sets the progress bar of the window object to the specified position.
		/// </summary>
		/// <param name="window">The window object.</param>
		/// <param name="progress">A value between 1.0 and 0.0 representing the progress, or a negative value if no progress bar should be shown.</param>
		/// <param name="stateText">The descriptive text showing current state of execution.</param>
		public static Task SetProgress( this IQuaneVelWindow window, float progress, string stateText )
		{
			// A negative progress value hides the bar instead of setting a position, so callers
			// must not clamp it to zero.
			return BeginEndInvokeAsync( ( callback, state ) => window.BeginProgress( progress, stateText, callback, state ),
										asyncResult => window.EndProgress( asyncResult ), null );
		}

		/// <summary>
		/// Sets a tag name to the aggregation instance.
		/// </summary>
		/// <param name="projectNode">The related project node.</param>
		/// <param name="tagName">The tag name that should be set.</param>
		/// <returns><c>True</c> if the operation was successful, otherwise <c>False</c>.</returns>
		public static Task<bool> SetTagNameAsync( this IQuaneVelProjectNode projectNode, string tagName )
        {
			return BeginEndInvokeAsync( ( asyncCallback, state ) => projectNode.BeginSetTagname( clsGuid.GetGuid( false ), tagName, asyncCallback, state ),
										asyncResult => projectNode.EndSetTagname( asyncResult ), null );

		}

		/// <summary>
		/// Displays a predefined MessageBox.
		/// </summary>
		/// <param name="uiKernel">The related UI-kernel.</param>
		/// <param name="src">The QuaneVel core- or add-in descriptor.</param>
		/// <param name="message">The message for the main MessageBox area.</param>
		/// <param name="title">The title of the MessageBox.</param>
		/// <param name="type">Predefined graphical display type and referring selectable results (OK / Cancel, Yes / No, Yes / No / Cancel).</param>
		public static Task<QuaneVelEnumMessageReturn> ShowMessageBoxAsync( this IQuaneVelUIKernel uiKernel, IQuaneVelDescriptor src, string message, string title, QuaneVelEnumMessageTypes type )
        {
			return BeginEndInvokeAsync( ( asyncCallback, state ) => uiKernel.BeginShowMessageBox( clsGuid.GetGuid( false ), src, message, title, type, asyncCallback, state ),
										asyncResult => uiKernel.EndShowMessageBox( asyncResult ), null );
		}

		/// <summary>
		/// Displays the progress window.
		/// </summary>
		/// <param name="uiKernel">The related uikernel.</param>
		/// <param name="src">The QuaneVel core- or add-in descriptor.</param>
		/// <param name="title">The title of the progress window.</param>
		/// <returns>Returns the progress window.</returns>
		public static Task<IQuaneVelWindow> ShowProgressWindowAsync( this IQuaneVelUIKernel uiKernel, IQuaneVelDescriptor src, string title )
        {
			// This wrapper does not use BeginEndInvokeAsync, because the window arrives through an
			// event argument and not through the end call's return value.
			var tcs = new TaskCompletionSource<IQuaneVelWindow>();

			// The task completes inside the window callback, while EndShowProgressWindow runs on
			// the async completion path. Its return value is discarded, and an exception thrown
			// there is passed on to the returned task.
			uiKernel.BeginShowProgressWindow(clsGuid.GetGuid( false ), src, title, 
											( object _, QuaneVelEventWindowArgs e ) => tcs.TrySetResult(e.Window), 
											asyncResult =>
											{
												try { uiKernel.EndShowProgressWindow( asyncResult ); }
												catch ( Exception ex ) { tcs.TrySetException( ex ); }
											}, 
											null );

			// If the window callback is never raised, the returned task never completes, so
			// awaiting it has no timeout.
			return tcs.Task;
        }

		/// <summary>
		/// Shows a window of the specified user interface type.
		/// </summary>
		/// <param name="uiKernel">The related uiKernel.</param>
		/// <param name="src">The QuaneVel core- or add-in descriptor.</param>
		/// <param name="uiType">The user interface type of the window.</param>
		/// <returns>The container name of the window, or an empty string.</returns>
		public static Task<string> ShowWindowAsync( this IQuaneVelUIKernel uiKernel, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uiType )
        {
			// An empty type information string is forwarded, so only the user interface type
			// selects the window.
			return ShowWindowAsync( uiKernel, src, uiType, string.Empty );
        }

		/// <summary>
		/// Shows a window for the specified type information.
		/// </summary>
		/// <param name="uiKernel">The related uiKernel.</param>
		/// <param name="src">The QuaneVel core- or add-in descriptor.</param>
		/// <param name="typeInfo">The referring add-in GUID of the data source type that should be shown.</param>
		/// <returns>The container name of the QuaneVel internal container or an empty string.</returns>
		public static Task<string> ShowWindowAsync( this IQuaneVelUIKernel uiKernel, IQuaneVelDescriptor src, string typeInfo )
        {
			// Here the user interface type is the enum's default value, so only typeInfo selects
			// the window.
			return ShowWindowAsync( uiKernel, src, default( QuaneVelEnumUserinterfaceType ), typeInfo );
		}

		/// <summary>
		/// This is the shared body for both public overloads. It stays private so that callers
		/// cannot pass a user interface type and type information at the same time.
		/// </summary>
		private static Task<string> ShowWindowAsync( this IQuaneVelUIKernel uiKernel, IQuaneVelDescriptor src, QuaneVelEnumUserinterfaceType uiType, string typeInfo )
		{
			return BeginEndInvokeAsync( ( asyncCallback, state ) => uiKernel.BeginShowWindow( clsGuid.GetGuid( false ), src, uiType, typeInfo, asyncCallback, state ),
										asyncResult => uiKernel.EndShowWindow( asyncResult ), null );
		}

		/// <summary>
		/// Unloads the window.
		/// </summary>
		/// <param name="window">The window that should be unloaded.</param>
		public static Task UnloadAsync( this IQuaneVelWindow window )
        {
			// The type argument bool follows the result type of the end call, but the result is
			// exposed only as a plain Task, so callers can await completion and cannot read
			// success.
			return BeginEndInvokeAsync<bool>( ( callback, state ) => window.BeginUnload( clsGuid.GetGuid( false ), callback, state ),
										asyncResult => window.EndUnload( asyncResult ), null );
		}
    }
}
