/*
 * Offers a command that opens a PumpCtrl view only when the Discharge parameter equals FUproPumpe;
 * one ParameterManager built in the constructor serves both the check and every view.
 */
namespace DRASATOR.PowerPolygon
{
   using DeviceControlsLib.Dtm3Gui.Commands.Views;
   using DeviceControlsLib.Dtm3Gui.Views;
   using Ixmetia.DTMKit;
   using Ixmetia.GUILib;
   using Ixmetia.GUILib.Command;
   using Ixmetia.GUILib.Common;
   using Ixmetia.GUILib.GuiDescription.Command;

   [DtmFunctionIdentification(DtmFunctionName = "PowerPolygon")]
   public class ShowPowerPolygonView : ShowView
   {
      private ParameterManager mParameterManager;
      private const double FUproPumpe = 6.00;
      public ShowPowerPolygonView(IGUI gui, CommandDescriptor commandDescription) : base(gui, commandDescription)
      {
         // Casts the kernel parameters to ParametersNew; any other type throws
         // InvalidCastException here.
         var parameters = (DTMLib.ParametersNew)DtmGuiManager.Bo.Kernel.Configuration.Parameters;
         mParameterManager = new ParameterManager(parameters.ParameterManager, parameters.OnlineManager, this.DtmGuiManager);
      }

      public override Visibility CheckVisibility()
      {
         // This is an exact comparison: 6.0 defers to the base rules, while any other value, such
         // as 5.99, gets the all-false Visibility below.
         if (mParameterManager.Discharge == FUproPumpe)
         {
            return base.CheckVisibility();
         }
         return new Visibility(false, false);
      }

      protected override IDtm2Component GetOrInstantiateView(CommandInfo commandInfo = null)
      {
         // Each call makes a new PumpCtrl sharing the same manager.
         return new PumpCtrl { ParameterManager = mParameterManager };
      }
   }
}
