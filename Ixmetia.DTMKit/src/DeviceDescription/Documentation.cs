/*
 * Builds the printable parameter documentation for a display function as XML. GetDocumentation
 * looks up the function by id, chooses its data set and adds one variable block per visible view.
 * Add fills each block by walking the group tree recursively, filtering groups and parameters by
 * user rights, print mode and dependencies evaluated against that data set. Each listed parameter
 * becomes a variable with ID, label, display value and, for plain numbers, minimum and maximum.
 * Placeholders in the finished XML are then replaced.
 */
namespace Ixmetia.DTMKit.DeviceDescription
{
	public class Documentation : Ixmetia.DTMKit.Engine.Documentation
	{
		/// <summary>
		/// Separates an ID or group identifier from the label in variable names, e.g. ID "P12" and
		/// label "Speed" give "P12\tSpeed".
		/// </summary>
		private const string ID_NAME_SEPARATOR = "\t";

		private string mXSLStyle;

		/// <summary>
		/// When true, numeric parameters without an enumeration also get minimum and maximum values
		/// in the output.
		/// </summary>
		private bool mShowMinMaxRangeOfParameter = true;

		public Documentation(DTMBObase bo) : base(bo)
		{
		}
		public string XSLStyle
		{
			get { return mXSLStyle; }
			set { mXSLStyle = value; }
		}
		protected bool ShowMinMaxRangeOfParameter
		{
			get { return mShowMinMaxRangeOfParameter; }
			set { mShowMinMaxRangeOfParameter = value; }
		}

		/// <summary>
		/// Reads the function id from the function-call XML, then documents that function with the
		/// current XSLStyle and the kernel parameter manager's single view set, in normal rather
		/// than parameter addressing mode.
		/// </summary>
		public override string GetDocumentation(string funcdoc)
		{

			Ixmetia.DTMKit.XML.XMLFunctionCall func = new Ixmetia.DTMKit.XML.XMLFunctionCall(BO.Kernel.XMLManager);
			func.Load(funcdoc);
			int id = func.FunctionId;

			return GetDocumentation(id, XSLStyle, new ParameterViews[] { (BO.Kernel.Parameters as Parameters).Manager.Views }, false);
		}

		public string GetDocumentation(int functionId, string xslStyle, ParameterViews[] views, bool onlyForParameterAddressingParameter)
		{
			Ixmetia.DTMKit.XML.XMLDocumentation xdoc = new Ixmetia.DTMKit.XML.XMLDocumentation(BO.Kernel.XMLManager);
			xdoc.XSLStyle = xslStyle;
			xdoc.VersionInformation = BO.Kernel.DeviceType.VersionInformation;
			xdoc.Variables.Name = "Parameter";
			xdoc.Variables.Description = "Parameter";
			// An id that does not resolve to a ParameterDisplayFunction yields a document with
			// only the header values set above and no variable blocks.
			ParameterDisplayFunction func = BO.Kernel.Configuration.Functions.List.Get(functionId) as ParameterDisplayFunction;

			if (func != null)
			{
				ParameterDataSet dataSet = func.DataSet;
				// Functions without their own data set are documented against the manager's
				// instance data set, which supplies both values and dependency results.
				if (dataSet == null)
					dataSet = (BO.Kernel.Parameters as Parameters).Manager.InstanceDataSet;
				if (views != null)
				{
					foreach (ParameterViews pv in views)
						foreach (ParameterView pview in pv.View.Values)
							if (pview.Visible)
							{
								Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariables v = new Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariables();
								xdoc.Variables.DocumentVariables.Add(v);
								v.Description = v.Name = pview.Group.Label.Text.Value;
								Add(v, pview.Group, dataSet, func.DirectDeviceAccess, onlyForParameterAddressingParameter);
							}
				}
			}
			// $(Range) becomes a localized title, and the two bound placeholders become the fixed
			// words Minimum and Maximum.
			return xdoc.XML.Replace("$(Range)", BO.Kernel.Localization.GetResString(Ixmetia.DTMKit.Config.DefaultResource + "TITLE_DOCUMENTATION_RANGE")).Replace("$(LowerValue)", "Minimum").Replace("$(UpperValue)", "Maximum");
		}

		/// <summary>
		/// Fills xmlvariables from group recursively, returning at once if the group is not visible
		/// to the user's rights for the dialog that matches the print mode.
		/// </summary>
		private void Add(Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariables xmlvariables, ParameterGroup group, ParameterDataSet dataSet, bool directDeviceAcces, bool isParameterAddressingPrint)
		{
			if (isParameterAddressingPrint)
			{
				if (!group.Visible(BO.Kernel.UserInformation.Rights, ParameterGroup.CallingDialog.PrintParameterAddressingDocument))
					return;
			}
			else
				if (!group.Visible(BO.Kernel.UserInformation.Rights, ParameterGroup.CallingDialog.PrintDocument))
					return;

			foreach (Parameter param in group.Parameters)
			{
				// we are creating a prinout for parameter adressing parameter but actual parameter is not for this printing purpose
				// OR the parameter visibilty is with a dependcy...
				if (isParameterAddressingPrint && (!param.IsForParameterAddressingPrint || !IsParameterVisible(param, dataSet)))
					continue;


				if (IsParameterVisible(param, dataSet))
				{
					// A function with stages is listed under its own name, followed by its input
					// parameters; a function without stages reaches the else branch and is not
					// listed at all.
					if (param.IsFunction && param.FunctionStages.Count > 0)
					{
						// write first method name
						CreateXmlDocumentationVariable(xmlvariables, param, dataSet);
						// write functionparams
						foreach (FunctionStage fs in param.FunctionStages)
						{
							// Numbering restarts at 1 for every stage, so two stages with two
							// inputs each give #1, #2, #1, #2.
							int i = 1;
							foreach (Parameter fp in fs.FunctionInputParameters)
							{
								Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariable v = new Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariable();
								xmlvariables.DocumentVariable.Add(v);
								v.Description = fp.Label.Help.Value;
								v.Name = "#" + i.ToString() + ": " + fp.Label.Text.Value;
								ParameterValue val = dataSet.Read(fp);
								v.DisplayValue = val.DisplayValue;
								i++;
							}
						}
					}
					else
					{
						if (!param.IsFunction)
							CreateXmlDocumentationVariable(xmlvariables, param, dataSet);
					}
				}
			}
			// In addressing mode a subgroup must be visible for both print dialogs; in every mode
			// it must also pass IsVisibleAfterDependencyCheck.
			foreach (ParameterGroup g in group.Groups)
			{
				// we are creating a prinout for parameter adressing parameter but actual group has no paramter for parameter addressing printing
				if (isParameterAddressingPrint && !g.Visible(BO.Kernel.UserInformation.Rights, ParameterGroup.CallingDialog.PrintParameterAddressingDocument))
					continue;

				if (g.Visible(BO.Kernel.UserInformation.Rights, ParameterGroup.CallingDialog.PrintDocument) && IsVisibleAfterDependencyCheck(g, dataSet))
				{
					Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariables v = new Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariables();
					xmlvariables.DocumentVariables.Add(v);
					v.Description = g.Label.Help.Value;
					if (g.Identifier.Text != null)
						v.Name = g.Identifier.Text.Value + ID_NAME_SEPARATOR;
					v.Name += g.Label.Text.Value;
					Add(v, g, dataSet, directDeviceAcces, isParameterAddressingPrint);
				}
			}
		}

		/// <summary>
		/// A group counts only if its own dependency holds and either it has a visible parameter or
		/// some direct subgroup has a holding dependency or a visible parameter.
		/// </summary>
		private bool IsVisibleAfterDependencyCheck(ParameterGroup group, ParameterDataSet dataSet)
		{
			if (group.Dependency.CompareDependencyValue(dataSet))
			{
				if (CheckParameterVisibility(group, dataSet))
					return true;

				if (group.Groups.Count > 0)
				{
					var isVisible = true;

					foreach (ParameterGroup subGroup in group.Groups)
					{
						if (subGroup.Dependency.CompareDependencyValue(dataSet) ||
							 CheckParameterVisibility(subGroup, dataSet))
						{
							return true;
						}
					}

					if (isVisible)
					{
						foreach (ParameterGroup subGroup in group.Groups)
						{
							if (IsVisibleAfterDependencyCheck(subGroup, dataSet) || CheckParameterVisibility(subGroup, dataSet))
								return true;
						}
					}
				}

				return false;
			}

			return false;
		}

		private bool CheckParameterVisibility(ParameterGroup group, ParameterDataSet dataSet)
		{
			if (group.Parameters.Count > 0)
			{
				foreach (Parameter p in group.Parameters)
				{
					if (IsParameterVisible(p, dataSet))
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool IsParameterVisible(Parameter param, ParameterDataSet dataSet)
		{
			// Shown only if readable with the user's rights, printable, not a function parameter,
			// its dependency holds and IsVisible is set; the first failing check returns false.
			if (!param.ReadRights.Check(BO.Kernel.UserInformation.Rights))
				return false;
			if (!param.Printable)
				return false;
			if (param.IsFunctionParam)
				return false;
			if (!param.Dependency.CompareDependencyValue(dataSet))
				return false;
			if (!param.IsVisible)
				return false;
			return true;
		}

		private void CreateXmlDocumentationVariable(Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariables xmlvariables, Parameter p, ParameterDataSet dataSet)
		{
			Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariable v = new Ixmetia.DTMKit.XML.XMLDocumentation.XMLDocumentationVariable();
			xmlvariables.DocumentVariable.Add(v);
			v.Description = p.Label.Help.Value;
			string _id = "";
			if (p.ID.Length > 0)
				_id = p.ID + ID_NAME_SEPARATOR;
			v.Name = _id + p.Label.Text.Value;

			ParameterValue val = dataSet.Read(p);
			v.DisplayValue = val.DisplayValue;

			if (ShowMinMaxRangeOfParameter)
			{
				ParameterNumber numberParam = p as ParameterNumber;
				// A range is added only for numbers without an enumeration whose display value
				// parses as a double in the current culture.
				if (numberParam != null && numberParam.Enum == null && IsANumber(val.DisplayValue))
				{
					if (numberParam.HasMinimum)
					{
						v.MinimumValue = p.Convert(numberParam.GetMinimum(dataSet), dataSet);
						// Comma decimal separators become dots, e.g. "0,5" becomes "0.5".
						v.MinimumValue = v.MinimumValue.Replace(",", ".");
					}
					if (numberParam.HasMaximum)
					{
						v.MaximumValue = p.Convert(numberParam.GetMaximum(dataSet), dataSet);
						v.MaximumValue = v.MaximumValue.Replace(",", ".");
					}
				}
			}
		}

		/// <summary>
		/// Returns whether double.Parse accepts the string; any exception yields false.
		/// </summary>
		private bool IsANumber(string displayValue)
		{
			bool result = true;
			try
			{
				double.Parse(displayValue);
			}
			catch
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Returns the whole text of the file at path, or null if opening or reading throws.
		/// </summary>
		public static string File2String(string path)
		{
			try
			{
				System.IO.StreamReader sr = new System.IO.StreamReader(path);
				string tmp = sr.ReadToEnd();
				sr.Close();
				return tmp;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
	}
}
