/*
 * Builds a device's parameter tree from its binary unit, parameter and optional help files, and
 * then calls the inherited Build. Parse fills the unit tables first and reads the MapHeader at
 * offset 0 of the parameter file. It then walks the menu records recursively through Menu, which
 * hands leaf menus to Parameter. Parameter reads 24-byte descriptors and creates each parameter
 * through LoadParamString or LoadParamValue. Multilingual texts come from Text, and help texts
 * from Help. The inherited fields mUnits, mUnitEnum, mParameterValue, mMappingParameters and
 * mTransientParameters are shared across these calls, so their filling order matters.
 */
using System ;
using System.IO ;
using System.Text ;
using DRASATOR.DTMLib ;
using DRASATOR.DTMLib.Parameter ;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Communication;
using System.Collections;
using System.Collections.Specialized ;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.ErrorHandling;
using Ixmetia.DTMKit.Trace;
using Ixmetia.IDTMKitRemote;
using Ixmetia.ProtocolContract;
using Manager = DRASATOR.DTMLib.Parameter.Manager;

namespace DRASATOR.PumpDriveLib.Loader
{
  public class BinaryParameterLoader : ParamLoader
  {
    /// <summary>
    /// Only the four-argument Parse assigns this and mAllGlobalPumpParameters, so a two-argument
    /// call sees whatever an earlier call left, initially an empty string and null.
    /// </summary>
    private string mDeviceType = string.Empty;
    /// <summary>
    /// The caller's list, which Parameter appends to when a global-function parameter is loaded for
    /// an enabled pump sub-device.
    /// </summary>
    private ArrayList mAllGlobalPumpParameters;
    /// <summary>
    /// Holds the menu ids on the current recursion path. Menu adds an id on entry and removes it on
    /// exit, so a next or child link that leads back to an id still on the path throws instead of
    /// recursing without end.
    /// </summary>
    private readonly HashSet<int> mMenuPath = new HashSet<int>();
    private const int MAXALARMS = 32;
    private const int MAXWARNINGS = 32;
    private Ixmetia.Common.Localization.ILocalizationManager mLocalization;

    /// <summary>
    /// Codes stored in the high nibble of descriptor byte 0. LoadParamValue switches on the
    /// matching raw numbers, and par_item_bitmap and par_item_command_combo reach its default case,
    /// which throws.
    /// </summary>
    public enum ParameterTypes
    {
      par_item_string    = 2,
      par_item_factory_string = 14,
      par_item_link      = 11,
      par_item_value     = 0,
      par_item_combo     = 1,
      par_item_unit      = 3,
      par_item_unit_combo = 12,

      par_item_low       = 4,
      par_item_high      = 5,
      par_item_low_high  = 6,
      par_item_unit_low  = 7,
      par_item_unit_high = 8,

      par_item_unit_low_high = 9,
      par_item_bitmap        = 10,
      par_item_command_combo  = 13
    } ;

    public BinaryParameterLoader()
    {
    }

    /// <summary>
    /// The list is passed by ref but never reassigned, so only its contents change through later
    /// Add calls.
    /// </summary>
    public void Parse(Manager paramManager, DeviceView view, string deviceType, ref ArrayList allGlobalPumpParameters)
    {
      mDeviceType = deviceType;
      mAllGlobalPumpParameters = allGlobalPumpParameters;
      Parse(paramManager, view);
    }

    /// <summary>
    /// Parsing order matters: units must exist before parameters look them up, and the whole group
    /// tree must exist before Build runs.
    /// </summary>
    public void Parse(Manager paramManager, DeviceView view)
    {
      mLocalization = paramManager.BO.Kernel.Localization;
      byte[] rUnitBin = view.Binary.UnitFile;
      if ((rUnitBin != null) && (rUnitBin.Length != 0))
      {
        // The unit file is a sequence of 8-byte records. The record index becomes the unit id, as
        // a string key in mUnits and an integer key in mUnitEnum. For example, 20 bytes give units
        // 0 and 1, and the remaining 4 bytes are ignored.
        int nUnits = rUnitBin.Length / 8;
        for (int i = 0; i < nUnits; ++i)
        {
          string strUnit = IOFrame.GetString(rUnitBin, i * 8, 8);
          int id = i;
          mUnits.Add(id.ToString(), strUnit);
          mUnitEnum.Add(id, new Ixmetia.Common.Localization.Label(mLocalization, strUnit, ""));
        }
      }

      if (view.Binary.ParameterFile != null)
      {
        int pointer = 0 ;
        // The header is read from offset 0, and all pointers it yields are used as absolute
        // offsets into ParameterFile.
        MapHeader map = new MapHeader(view.Binary.ParameterFile, ref pointer) ;

        HelpHeader helpfile = null ;
        if (view.Binary.HelpFile != null)
        {
          helpfile = new HelpHeader(view.Binary.HelpFile) ;
        }

        try
        {
          // An exception thrown during a previous walk skips the Remove calls in Menu, so stale
          // ids must be cleared first or they would raise false cycle errors.
          mMenuPath.Clear();
          // The walk starts at menu record 0 with an empty group id at level 0. Top-level groups
          // therefore keep the empty id, and their children get ids "1", "2" and so on.
          Menu(paramManager, view, view.Group, map, helpfile, 0, "", 0);
          // Alert texts are loaded before warning texts. Each call reads BinFileSettings.MaxAlerts
          // or MaxWarnings entries of StringLength bytes per language.
          AlertsWarnings(paramManager, view, map, (int)map.AlertTextPointer, 0, BinFileSettings.MaxAlerts);
          AlertsWarnings(paramManager, view, map, (int)map.WarningTextPointer, 0, BinFileSettings.MaxWarnings);
        }
        catch (Exception ex)
        {
          // Any exception ends Parse here, including an index past the end of a truncated file or
          // a KitException for a menu cycle or an unknown type. The groups already added stay in
          // view.Group, but no flattening or Build happens.
          paramManager.BO.Kernel.OnError((Ixmetia.DTMKit.Localisation.Manager.GetResString(PumpDriveConfig.DefaultResource + "ERR_BINARY_CORRUPTED")) + ": " + ex.StackTrace);
          return;
        }
      }

      // A single root menu is unwrapped: its children replace it as the top-level groups.
      if (view.Group.Groups.Count == 1)
      {
        ParameterGroup topMenu = (ParameterGroup)view.Group.Groups[0];
        view.Group.Groups.Clear();
        view.Group.Groups.AddRange(topMenu.Groups);
      }

      base.Build(paramManager);
    }

    /// <summary>
    /// Loads max consecutive texts, with indices startNr to startNr+max-1, into an Enumeration
    /// keyed 0 to max-1. The target property is chosen by comparing pointer with the header fields,
    /// so if both header pointers are equal the result is stored as Alarms.
    /// </summary>
    private void AlertsWarnings(Manager paramManager, DeviceView view, MapHeader hdr, int pointer, int startNr, int max)
    {
      Enumeration tmpEnum = new Enumeration();
      for (int i = 0; i < max; ++i)
      {
        Ixmetia.Common.Localization.String str = Text(paramManager, view, hdr, pointer, i + startNr, BinFileSettings.StringLength) ;

        Ixmetia.Common.Localization.Label lbl = new Ixmetia.Common.Localization.Label(mLocalization, str.Value, "");
        lbl.Text = str;

        tmpEnum.Add(i, lbl);
      }

      if (pointer == hdr.AlertTextPointer)
        view.Alarms = tmpEnum;
      else if (pointer == hdr.WarningTextPointer)
        view.Warnings = tmpEnum;
    }

    /// <summary>
    /// Each menu record is 4 bytes at MenuStructurePointer + id*4, holding next sibling, first
    /// child, text index and flags. For example, id 3 is read at offset +12. A value of 0 in next
    /// or child means none, so record 0 can only be the root.
    /// </summary>
    private void Menu(Manager paramManager, DeviceView view, ParameterGroup parent, MapHeader hdr, HelpHeader helpHdr, int menueId, string grpId, int level)
    {
      if (!mMenuPath.Add(menueId))
        throw new KitException("bad menu:" + menueId);

      int ptr = (int)hdr.MenuStructurePointer + (menueId * 4);

      byte next    = view.Binary.ParameterFile[ptr];
      byte child   = view.Binary.ParameterFile[ptr + 1];
      byte text_id = view.Binary.ParameterFile[ptr + 2];
      byte flags   = view.Binary.ParameterFile[ptr + 3];

      // Menu texts are 16 bytes per entry and language, and the same text serves as both label
      // text and help.
      Ixmetia.Common.Localization.String lblStr = Text(paramManager, view, hdr, (int)hdr.MenuTextPointer, text_id, 16);
      Ixmetia.Common.Localization.Label lbl = new Ixmetia.Common.Localization.Label(mLocalization, lblStr.Value, lblStr.Value);
      lbl.Text = lblStr;
      lbl.Help = lblStr;

      string strGroupID = grpId;

      // Below level 0, the group id is the parent's id plus the new group's 1-based position,
      // taken from Count+1 before the Add. For example, the second group under "1" becomes "1-2".
      if (level > 0)
      {
        if (grpId.Length > 0)
          strGroupID = grpId + "-";

        strGroupID += (parent.Groups.Count + 1).ToString();
      }

      Ixmetia.Common.Localization.Label grpLabel = new Ixmetia.Common.Localization.Label(mLocalization, strGroupID, strGroupID);
      ParameterGroup grp = new ParameterGroup(lblStr.Value, lbl, grpLabel, paramManager.InstanceDataSet);
      grp.ReadRights = new DRASATORAccessRights((AccessRights)(-1));
      grp.WriteRights = new DRASATORAccessRights((AccessRights)(-1));

      parent.Groups.Add(grp);
      // When the low 4 flag bits are zero the record is a submenu, and its child is the next menu
      // id. Otherwise child is the descriptor index of the group's first parameter, and parameters
      // are numbered from 1 within that group.
      if ((flags & 15) == 0)
      {
        if (child != 0)
          Menu(paramManager, view, grp, hdr, helpHdr, child, strGroupID, level + 1);
      }
      else
      {
        Parameter(paramManager, view, grp, hdr, helpHdr, child, strGroupID, 1);
      }

      // Siblings are handled by recursion with the same parent, grpId and level, while this id is
      // still in mMenuPath. A long sibling chain therefore deepens the call stack, and an id
      // repeated anywhere under a later sibling also throws.
      if (next != 0)
        Menu(paramManager, view, parent, hdr, helpHdr, next, grpId, level);

      mMenuPath.Remove(menueId);
    }

    /// <summary>
    /// Reads consecutive 24-byte descriptors starting at paramId until one has byte 3 equal to
    /// zero, and that last descriptor is still processed. Byte 0 holds the type (high nibble) and
    /// decimals code. Byte 1 holds the flags, byte 2 the unit id, and byte 3 continues the list.
    /// Offsets 4, 12 and 16 hold 32-bit default, min and max, and offset 20 holds the slot address.
    /// </summary>
    private void Parameter(Manager paramManager, DeviceView view, ParameterGroup parent, MapHeader hdr, HelpHeader helpHdr, int paramId, string grpId, int idInGroup)
    {
      while (true)
      {
        Ixmetia.Common.Localization.String lblStr = Text(paramManager, view, hdr, (int)hdr.ParameterTextPointer, paramId, 16);
        byte[] desc = new byte[24];

        int paramDescPtr = (int)hdr.ParameterPointer + (paramId * 24);
        for (int i = 0; i < desc.Length; ++i)
          desc[i] = view.Binary.ParameterFile[paramDescPtr + i];

        byte type   = desc[0];
        byte flags  = desc[1];
        byte unitId = desc[3];

        // Flag bit 3 marks a descriptor as in use. Unused descriptors still advance idInGroup, so
        // ids can have gaps: in group "1-2", an unused descriptor followed by a used one gives the
        // used one id "1-2-2".
        bool bUsed  = (flags & 0x08) != 0;

        byte partype = (byte)(type >> 4);
        if (bUsed)
        {
          Ixmetia.DTMKit.DeviceDescription.Parameter par = null;

          if ((partype == (int)ParameterTypes.par_item_string) || (partype == (int)ParameterTypes.par_item_factory_string))
            par = LoadParamString(paramManager, partype, desc);
          else
            par = LoadParamValue(paramManager, view, hdr, partype, desc);

          if (par != null)
          {
            // Every parameter is tied to the sub-device number of the view being parsed.
            par.DeviceAddressIndex = (uint)view.SubDevice.NSubDev;
            par.Label = new Ixmetia.Common.Localization.Label(mLocalization, lblStr.Value, lblStr.Value);
            par.Label.Text = lblStr;

            // Help texts are attached only when a help file was supplied, and they are looked up
            // by the descriptor index.
            if (helpHdr != null)
              par.Label.Help = Help(view, helpHdr, paramId);

            par.ID = grpId + "-" + idInGroup.ToString();

            // determine read and write access
            byte rights = (byte)(flags >> 6);
            // Flag bits 6-7 give the access level for GetUserLevel, bits 4-5 the HMI usability,
            // bit 2 hides compare and default, and bit 1 marks a global function. For example,
            // flags 0xC8 give rights 3, usability 0 (read-only) and the used bit set.
            byte hmiusability = (byte)((flags >> 4) & 0x03);
            bool bHideCompareAndDefault = (flags & 0x04) != 0 ;
            bool bGlobalFunction = (flags & 0x02) != 0 ;

            if(bGlobalFunction)
              par.Domain = DomainEnum.Global;

            par.SlotAddress = IOFrame.GetHighLow(desc, 20);

            // Only ReadRights comes from the flags. WriteRights keeps the value set by
            // LoadParamValue or LoadParamString.
            par.ReadRights = GetUserLevel(rights);
            // Usability 0 makes the parameter read-only. Usability 2 makes it a function excluded
            // from upload and download. Values 1 and 3 leave the defaults.
            switch(hmiusability)
            {
              case 0: par.ReadOnly = true ; break;
              case 2: 
                par.IsFunction = true ;
                par.ExcludeUpDownload = true ;
                par.DirectMode = Ixmetia.DTMKit.DeviceDescription.Parameter.DirectModeInformation.ParameterGroupInMMI;
                break ;
            }

            par.CheckCanBeChanged = !bHideCompareAndDefault;

            parent.Parameters.Add(par);
            // mParameterValue is the ParameterValue that the preceding Load call just created for
            // par, so this pairing relies on no other Load call happening in between.
            paramManager.Add(par, mParameterValue);

            // Collected only when the device type is the pump identifier, the sub-device is
            // enabled and the global bit is set.
            if(mDeviceType != null && mAllGlobalPumpParameters != null && mDeviceType == DRASATOR.DTMLib.DeviceTypes.DeviceTypeIdentifierString.Pump && view.SubDevice.IsEnabled && bGlobalFunction)
            {
                mAllGlobalPumpParameters.Add(par);
            }

            // The key is the descriptor index as a decimal string, the same form used for the
            // reference ids queued in LoadParamValue. The first parameter stored for an index is
            // kept.
            if (!mMappingParameters.Contains(paramId.ToString()) && par != null)
            {
              mMappingParameters.Add((paramId).ToString(), par);
            }
          }
        }

        if (unitId == 0)
          break;

        paramId++;
        idInGroup++;
      }
    }

    #region Parameter
    /// <summary>
    /// Creates a numeric parameter from a descriptor and decides from the type which of default,
    /// minimum, maximum and unit are fixed values and which come from other descriptors. Entries
    /// that come from other descriptors are queued in mTransientParameters.
    /// </summary>
    private ParameterNumber LoadParamValue(Manager paramManager, DeviceView view, MapHeader hdr, byte type, byte[] paramdesc)
    {
      FactorValueParameter par = new FactorValueParameter(mLocalization);
      par.ReadRights = new DRASATORAccessRights(~AccessRights.DRASATORService);
      par.WriteRights = new DRASATORAccessRights(~AccessRights.DRASATORService);

      mParameterValue = new ParameterValue(mLocalization, par, paramManager.InstanceDataSet);

      Dimension dim = new Dimension(mLocalization);
      par.Dimension = dim;
      int defaultValue = (int)IOFrame.GetValueBINFILE(paramdesc, 4);
      int min = (int)IOFrame.GetValueBINFILE(paramdesc, 12);
      int iUnitsMax = (int)IOFrame.GetValueBINFILE(paramdesc, 16);

      int iUnitID = paramdesc[2];
      // Shift binds tighter than &, so bits 1-3 of byte 0 form the decimals code. For example,
      // byte 0x3C gives type 3 (value with unit) and decimals code 6.
      int iReel = paramdesc[0] >> 1 & 0x07;

      int refUnit  = -1;
      int idVar    = -1;
      int nComboElem = -1;
      int idMinVar = -1;
      int idMaxVar = -1;
      int idReel   = -1;

      bool bDefaultValue = true;
      bool bHighLevel    = false;
      bool bLowlevel     = false;
      bool bThisPointer = false;

      // The min and max fields are reused per type. For a combo they hold the first combo text
      // index and the element count. For a unit combo, max is the number of units kept. For the
      // low and high types, min and max hold the descriptor index of the parameter that supplies
      // the limit, and the opposite limit stays fixed.
      switch (type)
      {
        case 0: // value
          idReel = iReel;
          bHighLevel = true;
          bLowlevel = true;
          break;
        case 11: // link
          bDefaultValue = false;
          iUnitID = -1;
          break;
        case 1: // combo
          iUnitID = -1;
          idVar = min;
          nComboElem = iUnitsMax;
          break;
        case 3: // value with unit
          idReel = iReel;
          refUnit = iUnitID;
          bHighLevel = true;
          bLowlevel = true;
          break;
        case 12: // unit combo
          bThisPointer = true;
          iUnitID = -1;
          break;
        case 4: // low
          idReel = iReel;
          idMinVar = min;
          bHighLevel = true;
          break;
        case 5: // high
          idReel = iReel;
          idMaxVar = iUnitsMax;
          bLowlevel = true;
          break;
        case 6: // low high
          idReel = iReel;
          idMinVar = min;
          idMaxVar = iUnitsMax;
          break;
        case 7: // with low & unit
          idReel = iReel;
          idMinVar = min;
          refUnit = iUnitID;
          bHighLevel = true;
          break;
        case 8: // with high & unit
          idReel = iReel;
          idMaxVar = iUnitsMax;
          refUnit = iUnitID;
          bLowlevel = true;
          break;
        case 9: // low high unit
          idReel = iReel;
          idMinVar = min;
          idMaxVar = iUnitsMax;
          refUnit = iUnitID;
          break;
        default:
          par = null;
          // This KitException ends the whole walk and is reported by the catch in Parse.
          throw new KitException("bad type:" + type);
      }

      if (idReel != -1)
      {
        // Decimals codes 5, 6 and 7 mean 3, 2 and 1 decimal places, and any other code means an
        // integer. For example, code 6 gives Factor 0.01 and Format 2. Link, combo and unit combo
        // types skip this step entirely.
        switch(idReel)
        {
          case  5 : idReel = -3 ; break; // 0.001
          case  6 : idReel = -2 ; break; // 0.01
          case  7 : idReel = -1 ; break; // 0.1
          default : idReel =  0 ; break;
        }
        par.Factor = System.Math.Pow(10, idReel);
        par.Format = Convert.ToInt32(System.Math.Abs(idReel) );
      }

      TransientParameter addParam = new TransientParameter();
      // Unit handling
      if (refUnit != -1)
      {
        // The unit comes from another parameter whose descriptor index is the byte 2 value.
        addParam.UnitRefID = refUnit.ToString();
        addParam.Param = par;
        addParam.HasUnitRef = true;
      }
      else if (iUnitID != -1)
      {
        // A fixed unit uses its text from the unit file when known, otherwise the number itself.
        // It becomes the only unit, at key 0, with the parameter's decimals.
        string strUnit = iUnitID.ToString();
        if (mUnits.ContainsKey(strUnit))
          par.SetUnit(mUnits[strUnit], "" ) ;
        else
          par.SetUnit(strUnit, "");
        Unit unit = new Unit(mLocalization);
        unit.ID = strUnit;
        unit.Factor = FactorValueParameter.DEFAULT_UNIT_FACTOR;
        unit.Format = par.Format;
        dim.Units.Add(0, unit);
      }

      // A combo with zero elements gets no enumeration.
      if (idVar != -1 && nComboElem != 0)
      {
        par.Enum = LoadCombo(paramManager, view, hdr, idVar, nComboElem);
      }

      if (bThisPointer)
      {
        try
        {
          // The unit tables are trimmed to keys below iUnitsMax. This changes mUnits and mUnitEnum
          // for every parameter loaded afterwards, and errors during trimming are only logged.
          int noUnits = mUnitEnum.Values.Count;

          if(noUnits > iUnitsMax)
          {
            for(int i = iUnitsMax; i <= noUnits; i++)
            {
              mUnitEnum.Remove(i) ;
              mUnits.Remove(i.ToString()) ;
            }
          }

        }
        catch (Exception e)
        {
          KitLogger.GetErrorLogger().Error(string.Empty, e);
        }

        // The parameter shares the mUnitEnum object itself, and its dimension gets one unit per
        // remaining key.
        par.Enum = mUnitEnum;
        foreach(long i in mUnitEnum.Keys)
        {
          Unit unit = new Unit(mLocalization);
          unit.ID = Convert.ToString(i);
          unit.Factor = FactorValueParameter.DEFAULT_UNIT_FACTOR;
          dim.Units.Add(Convert.ToInt32(i), unit);
        }
      }

      // The default is stored at index 0 and copied into the ParameterValue. Link parameters get
      // no default.
      if (bDefaultValue)
      {
        par.SetDefaultValue(0, defaultValue);
        mParameterValue.SetValue(par.GetDefaultValue(0), false, false, false);
      }

      if (bLowlevel)
      {
        // Even if minimum is determined from another register, find minimum must have the same data type
        par.SetMinimum(min);
      }
      // Reference ids are descriptor indices in string form, and a TransientParameter is queued
      // only if at least one reference is set.
      if (idMinVar != -1)
      {
        addParam.MiniumumRefID = idMinVar.ToString();
        addParam.Param = par;
        addParam.HasMinimumRef = true;
      }

      if (bHighLevel)
      {
        // Even if maximum is determined from another register, find maximum must have the same data type
		    par.SetMaximum(iUnitsMax);
      }
      if (idMaxVar != -1)
      {
        addParam.MaximumRefID = idMaxVar.ToString();
        addParam.Param = par;
        addParam.HasMaximumRef = true;
      }

      /*
       * Weil der Minimum und Maximum in den Pumpen oft von einem Register gelesen wird, muss
       * das zum Schluß auf der obersten Ebene gemacht werden, um Float-Minimum und Float-Maximum zu vermeiden.
       * Zuerst hatte ich vor, im Parameter_Value nach einer Änderung von einem Referenz-Register
       * zuerst Integer und dann Float als Minimum/Maximum zu setzen, aber das würde zuerst einmal Integer
       * dann Float die Register in der Pumpe lesen, deshalb wird es im BIN File Loader gemacht.
       */
      if(addParam.HasUnitRef || addParam.HasMinimumRef || addParam.HasMaximumRef)
        mTransientParameters.Add(addParam);
      else
        addParam = null;

      return par;
    }

    /// <summary>
    /// Creates a string parameter of BinFileSettings.StringLength characters. A plain string takes
    /// its initial value from descriptor offset 5, which covers bytes 5-20 at the default length of
    /// 16. A factory string is left without a value.
    /// </summary>
    private Ixmetia.DTMKit.DeviceDescription.ParameterString LoadParamString(Manager paramManager, byte type, byte[] paramdesc)
    {
      DRASATOR.DTMLib.Parameter.ParameterString par = new DRASATOR.DTMLib.Parameter.ParameterString(mLocalization, BinFileSettings.StringLength);
      par.ReadRights = new DRASATORAccessRights(~AccessRights.DRASATORService);
      par.WriteRights = new DRASATORAccessRights(~AccessRights.DRASATORService);

      par.ParameterTypeUsedInProtocol = ParameterTypeUsedInProtocol.StringParameter; // was rd_global()
      par.DeviceDataType = Ixmetia.ProtocolContract.ParameterDataType.String;

      mParameterValue = new ParameterValue(mLocalization, par, paramManager.InstanceDataSet);
      switch (type)
      {
        case (int)ParameterTypes.par_item_string:
          mParameterValue.SetValue(IOFrame.GetString(paramdesc, 5, BinFileSettings.StringLength), true,false,false);
          break;
        case (int)ParameterTypes.par_item_factory_string:
          // Factory string will not be set here
          break;
      }
      return par;
    }

    /// <summary>
    /// Reads nelem consecutive combo texts. For example, startid 40 and nelem 3 read texts 40, 41
    /// and 42, keyed 0, 1 and 2.
    /// </summary>
    private Enumeration LoadCombo(Manager paramManager, DeviceView view, MapHeader hdr, int startid, int nelem)
    {
      Enumeration lenum = new Enumeration();

      for (long i = 0; i < nelem; ++i)
      {
        Ixmetia.Common.Localization.String lstr = Text(paramManager, view, hdr, (int)hdr.ComboTextPointer, (int)i + startid, BinFileSettings.StringLength);
        Ixmetia.Common.Localization.Label lbl = new Ixmetia.Common.Localization.Label(mLocalization, lstr.Value, "");
        lbl.Text = lstr;
        lenum.Add(i, lbl);
      }
      return lenum;
    }
    #endregion

    #region Helper methods

    /// <summary>
    /// A text block begins with NTextblockLanguages entries of 4 bytes each. The value at the start
    /// of an entry is mapped by ASCIILanguage.Code, and bytes 2-3 give the language table's offset
    /// from the block start. A text is then found at table + textID*length: textID 3 with length 16
    /// lies 48 bytes into each language table.
    /// </summary>
    private Ixmetia.Common.Localization.String Text(Manager paramManager, DeviceView view, MapHeader hdr, int textblockPointer, int textID, int length)
    {
      ListDictionary dic = new ListDictionary();

      for (int j = 0; j < BinFileSettings.NTextblockLanguages; ++j)
      {
        string strAND = ASCIILanguage.Code(IOFrame.Get(view.Binary.ParameterFile, textblockPointer + j * 4));
        if (strAND != null)
        {
          int ptr = textblockPointer + IOFrame.GetHighLow(view.Binary.ParameterFile, textblockPointer + j * 4 + 2);

          // When a language code repeats, the first table found for it is kept.
          if (!dic.Contains(strAND))
          {
            dic.Add(strAND, ptr);
          }
        }
      }

      Ixmetia.Common.Localization.String outputStr = new Ixmetia.Common.Localization.String("");
      foreach (string langKey in dic.Keys)
      {
        int dicPointer = (int)dic[langKey] + (textID * length);

        string s = "";
        // A text that would start past the end of the file yields an empty string for that
        // language.
        if (dicPointer <= view.Binary.ParameterFile.Length)
        {
          s = IOFrame.GetString(view.Binary.ParameterFile, dicPointer , length );
        }
        outputStr.Add(langKey, s);
      }
      return outputStr;
    }

    /// <summary>
    /// Help offsets are relative to BaseOffset plus the section chosen by device type, and unknown
    /// types use the pump section. The second 4-byte entry of that section is added to reach the
    /// language table. The 16-bit value at table+2, divided by 4, is used as the language count.
    /// </summary>
    private Ixmetia.Common.Localization.String Help(DeviceView view, HelpHeader helphdr, int paramID)
    {
      Ixmetia.Common.Localization.String lstr = new Ixmetia.Common.Localization.String("");
      
      int languagePos = 1;
      int indexer = (int)helphdr.BaseOffset;
      switch (view.SubDevice.DeviceTypesId)
      {
        case DRASATOR.DTMLib.DeviceTypes.DeviceTypesId.PumpDriveHMI:
        case DRASATOR.DTMLib.DeviceTypes.DeviceTypesId.PumpDriveAdvancedHMI:
          indexer += (int)helphdr.AdvHMIHelpPointer;
          break;
        case DRASATOR.DTMLib.DeviceTypes.DeviceTypesId.PumpDrive:
          indexer += (int)helphdr.PumpHelpPointer;
          break;
        case DRASATOR.DTMLib.DeviceTypes.DeviceTypesId.PumpDriveLON:
          indexer += (int)helphdr.LONHelpPointer;
          break;
        default:
          indexer += (int)helphdr.PumpHelpPointer;
          break;
      }
      string beginLangKey = "";
      string endLangKey = "";
      indexer += (int)IOFrame.GetValueBINFILE(view.Binary.HelpFile, indexer + languagePos * 4);

      int lBeginLang = 0;
      int numLanguages = IOFrame.GetHighLow(view.Binary.HelpFile, indexer + 2) / 4;
      for (int i = 0; i < numLanguages; i++)
      {
        lBeginLang = indexer;
        // Each language entry holds a 2-character code and a 16-bit offset to its index table.
        // That table stores a 16-bit offset per parameter at paramID*2, relative to the table
        // start.
        beginLangKey = IOFrame.GetString(view.Binary.HelpFile, lBeginLang + i * 4, 2);
        lBeginLang += IOFrame.GetHighLow(view.Binary.HelpFile, lBeginLang + 2 + i * 4);
        lBeginLang += IOFrame.GetHighLow(view.Binary.HelpFile, lBeginLang + paramID * 2);
        endLangKey = GetHelpTextString(view.Binary.HelpFile, lBeginLang);
        lstr.Add(beginLangKey, endLangKey);
      }
      return lstr;
    }

    /// <summary>
    /// Reads bytes as characters until a zero byte or 64 characters. Running past the array end
    /// returns what was read so far.
    /// </summary>
    private string GetHelpTextString(byte[] fileContent, int offset)
    {
      StringBuilder sTemp = new StringBuilder("");
      try
      {
        int i = offset;
        while (fileContent[i] != 0)
        {
          sTemp.Append(((char)fileContent[i]).ToString());

          i++;
          if ((i - offset) == 64)
            break;
        }
      }
      catch (IndexOutOfRangeException)
      {
      }
      return sTemp.ToString();
    }

    /// <summary>
    /// Links a parameter to the parameter that selects its unit, registers it as dependent, and
    /// replaces its units with clones of the referenced units. Each clone carries this parameter's
    /// own decimals Format, so switching units keeps its precision.
    /// </summary>
    protected override void SetUnitInfosForReel(ParameterNumber parameter, ParameterNumber pUnitRef)
    {
      if (parameter.Dimension != null && pUnitRef != null)
      {
        parameter.Dimension.UnitParameter = pUnitRef;
        pUnitRef.Dimension.DependentUnitParameters.Add(parameter);

        System.Collections.Hashtable aUnits = new System.Collections.Hashtable(pUnitRef.Dimension.Units.Count);
        foreach (int i in pUnitRef.Dimension.Units.Keys)
        {
          Unit aUnit = (Unit)((Unit)pUnitRef.Dimension.Units[i]).Clone();
          aUnit.Format = ((FactorValueParameter)parameter).Format;
          aUnits.Add(i, aUnit);
        }
        parameter.Dimension.Units = aUnits;
      }
    }

    /// <summary>
    /// Maps the 2-bit rights field. Parameter only passes values 0 to 3, so the default case is
    /// reached only from other callers.
    /// </summary>
    private DRASATORAccessRights GetUserLevel(int user)
    {
      switch (user)
      {

        case 0: // Power On
          return (new DRASATORAccessRights(~AccessRights.DRASATORService));
        case 1: // Super Operator
          return (new DRASATORAccessRights(AccessRights.UserLevel));
        case 2: // Service
          return (new DRASATORAccessRights(AccessRights.ManufacturerLevel));
        case 3: // Not Usually Changed 
          return (new DRASATORAccessRights(AccessRights.DRASATORService));
        default: //failure code
          return (new DRASATORAccessRights((AccessRights)(-1)));            
      }
    }
    #endregion
  }

  #region Binary file structs
  /// <summary>
  /// Reads the parameter-file header in order: 16-bit device type and version, NHeaderLanguages
  /// 16-bit language words, then eight 32-bit values. These are the file size and the absolute
  /// offsets of the menu records, descriptors, menu texts, parameter texts, combo texts, warning
  /// texts and alert texts.
  /// </summary>
  class MapHeader
  {
    public MapHeader(byte[] fileContent, ref int pointer)
    {
      DeviceType = IOFrame.GetHighLow(fileContent, pointer);
      pointer += 2;

      VersionNumber = IOFrame.GetHighLow(fileContent, pointer);
      pointer += 2;

      Languages = new ushort[BinFileSettings.NHeaderLanguages];
      for (int i = 0; i < Languages.Length; i++)
        Languages[i] = IOFrame.GetHighLow(fileContent, pointer += 2);

      BinfileSize = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;

      MenuStructurePointer = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;

      ParameterPointer = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;

      MenuTextPointer = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;

      ParameterTextPointer = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;

      ComboTextPointer = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;

      WarningTextPointer = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;

      AlertTextPointer = IOFrame.GetValueBINFILE(fileContent, pointer);
      pointer += 4;
    }

    public ushort DeviceType;
    public ushort VersionNumber;
    public ushort[] Languages;
    public uint BinfileSize;
    public uint MenuStructurePointer;
    public uint ParameterPointer;
    public uint MenuTextPointer;
    public uint ParameterTextPointer;
    public uint ComboTextPointer;
    public uint WarningTextPointer;
    public uint AlertTextPointer;
  }

  /// <summary>
  /// Reads the help-file header. The version is at offset 0 and the size at offset 4. The four
  /// section pointers start at offset 8, which is stored as BaseOffset because Help adds those
  /// pointers to it.
  /// </summary>
  public class HelpHeader
  {
    public HelpHeader(byte[] helpFileContent)
    {
      int pointer = 0 ;
      VersionNumber = IOFrame.GetHighLow(helpFileContent, pointer);
      pointer += 4;

      BinfileSize = IOFrame.GetValueBINFILE(helpFileContent, pointer);
      pointer += 4;

      BaseOffset = (uint)pointer;

      AdvHMIHelpPointer = IOFrame.GetValueBINFILE(helpFileContent, pointer);
      pointer += 4;

      LONHelpPointer = IOFrame.GetValueBINFILE(helpFileContent, pointer);
      pointer += 4;

      PumpHelpPointer = IOFrame.GetValueBINFILE(helpFileContent, pointer);
      pointer += 4;

      MessagePointer = IOFrame.GetValueBINFILE(helpFileContent, pointer);
      pointer += 4;
    }

    public uint VersionNumber;
    public uint BinfileSize;

    public uint AdvHMIHelpPointer;
    public uint LONHelpPointer;
    public uint PumpHelpPointer;
    public uint MessagePointer;
    public uint BaseOffset;
  }

  #endregion

  /// <summary>
  /// Shared static settings that change parsing everywhere: header language count, text block entry
  /// count, fixed text length, and the number of alert and warning texts read.
  /// </summary>
  public class BinFileSettings
  {
    public static int NHeaderLanguages = 2;
    public static int NTextblockLanguages = 5;
    public static int StringLength    = 16 ;
    public static int MaxAlerts       = 32 ;
    public static int MaxWarnings     = 32 ;

    public BinFileSettings()
    {
    }
  }
}
