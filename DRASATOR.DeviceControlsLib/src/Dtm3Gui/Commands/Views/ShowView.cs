/*
 * Base for commands that show a view in the GUI's views container, keyed by CommandHandlerId.
 * CheckVisibility clears the first Visibility flag while a view for this id is alive, and also
 * while offline if the descriptor requires online. OnExecute builds and initializes a view through
 * GetOrInstantiateView only when none is alive; otherwise it shows the existing one again.
 * GetViewName searches the menubar description for the entry bound to this command and returns its
 * text.
 */
using System;
using System.Collections.Generic;
using Ixmetia.DTMKit;
using Ixmetia.GUILib;
using Ixmetia.GUILib.Command;
using Ixmetia.GUILib.Common;
using Ixmetia.GUILib.GuiDescription.Command;
using Ixmetia.GUILib.GuiDescription.Menu;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Commands.Views {
	public abstract class ShowView : Dtm3GuiCommand {
		protected ShowView(IGUI gui, CommandDescriptor commandDescription)
			: base(gui, commandDescription) {
		}

		public override Visibility CheckVisibility() {
			var canShow = !DtmGuiManager.ViewsContainer.IsViewAlive(CommandHandlerId);
			if (CommandDescription != null && CommandDescription.RequiresOnline) {
				canShow = canShow && DtmGuiManager.OnlineServices.IsOnline;
			}
			return new Visibility(canShow, true);
		}

		protected override bool OnExecute(CommandInfo commandInfo = null) {
			// When a view for this id is still alive, execution calls the id-only ShowView instead
			// of building another view.
			if (!DtmGuiManager.ViewsContainer.IsViewAlive(CommandHandlerId)) {
				var view = GetOrInstantiateView(commandInfo);
				// The view is initialized before the container receives it.
				InitView(view);
				DtmGuiManager.ViewsContainer.ShowView(view, CommandHandlerId, CommandDescription.LanguageDescription.Text.Value, CommandDescription.LanguageDescription.Help.Value);
			}
			else {
				DtmGuiManager.ViewsContainer.ShowView(CommandHandlerId, CommandDescription.LanguageDescription.Text.Value, CommandDescription.LanguageDescription.Help.Value);
			}

			return true;
		}

		protected virtual void InitView(IDtm2Component view) {
			var igView = view as IGUIView;
			// Only views that implement IGUIView get Init; every view gets InitDtm2 with the data
			// set and the business object.
			igView?.Init(DtmGuiManager);
			view.InitDtm2(DtmGuiManager.Dtm2DataSet, DtmGuiManager.Bo);
		}

		protected abstract IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null);

		protected string GetViewName() {
			return FindView(DtmGuiManager.DtmGuiDescription.MenuDescription.Menubar.Items);
		}
		/// <summary>
		/// Entries that have children are searched in order until a leaf matches. An empty string is
		/// returned when no leaf matches.
		/// </summary>
		private string FindView(List<MenuItemDescriptor> menuItemDescriptors) {
			foreach (var menuItemDescriptor in menuItemDescriptors) {
				// An entry with children is never compared itself; only its leaves are.
				if (menuItemDescriptor.Childs.Count > 0) {
					var viewName = FindView(menuItemDescriptor.Childs);
					if (viewName.Length > 0) {
						return viewName;
					}
				}
				else {
					if (menuItemDescriptor.CommandDescription.Equals(CommandDescription)) {
						return menuItemDescriptor.LanguageDescription.Text.Value;
					}
				}
			}

			return string.Empty;
		}

		protected override void OnPrepareToRelease() {
		}
	}
}
