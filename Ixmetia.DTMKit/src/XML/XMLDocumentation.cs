/*
 * Builds the FDT documentation XML document as a string from a version-information record, a tree
 * of documentation variables and an optional XSL style block. Loading uses the inherited
 * DocumentHandler.Load, which registers the three schema names below with the shared Manager once
 * per instance. Writing uses the XML property, which places the version element, the variable tree
 * and the style block inside an FDT root element. The nested variable classes render themselves
 * recursively, and each text value passes through Util.AddString, so quotes are dropped and markup
 * characters are escaped before they land in attributes.
 */
namespace Ixmetia.DTMKit.XML
{
    #region Dependencies

    using System;
    using System.Collections;
    using System.Text;
    using Ixmetia.DTMKit.FDT;

    #endregion

    /// <summary>
    /// Contains all DTM information located in the xml documentation file.
    /// </summary>
    public class XMLDocumentation : DocumentHandler
    {
        #region Fields and Properties
        /// <summary>
        /// Must be set before XML is read, because Util.ToXML reads its fields without a null
        /// check.
        /// </summary>
        private VersionInformation mVersionInformation;
        private String mXSL;
        /// <summary>
        /// Created with the instance and never reassigned, so callers fill the tree through
        /// Variables.
        /// </summary>
        private XMLDocumentationVariables mVariables = new XMLDocumentationVariables();

        /// <summary>
        /// Get/set parsed version information.
        /// </summary>
        public VersionInformation VersionInformation
        {
            get { return mVersionInformation; }
            set { mVersionInformation = value; }
        }

        /// <summary>
        /// Get parsed variables which can be used for a Template XSLT Transformation.
        /// </summary>
        public XMLDocumentationVariables Variables
        {
            get { return mVariables; }
        }
        #endregion Fields and Properties

        /// <summary>
        /// A named group of documentation variables; groups can nest, forming a tree that the XML
        /// getter walks depth first.
        /// </summary>
        public class XMLDocumentationVariables
        {
            /// <summary>
            /// Holds child groups; the XML getter casts every item to XMLDocumentationVariables, so
            /// any other item type throws InvalidCastException when XML is read.
            /// </summary>
            private ArrayList mDocumentVariables = new ArrayList();
            /// <summary>
            /// Holds leaf entries; the XML getter casts every item to XMLDocumentationVariable.
            /// </summary>
            private ArrayList mDocumentVariable = new ArrayList();
            private String mName = "";
            private String mDescription = "";
            
            /// <summary>
            /// nested XMLDocumentationVariables
            /// </summary>
            public ArrayList DocumentVariables
            {
                get { return mDocumentVariables; }
            }
            
            public ArrayList DocumentVariable
            {
                get { return mDocumentVariable; }
            }

            public String Name
            {
                get { return mName; }
                set { mName = value; }
            }

            public String Description
            {
                get { return mDescription; }
                set { mDescription = value; }
            }

            /// <summary>
            /// Get parsed content (is used to write out documentation).
            /// </summary>
            public String XML
            {
                get
			    {
				    StringBuilder sb = new StringBuilder();
				    sb.Append("<DocumentVariables fdt:name=\"");
				    // AddString removes double quotes and escapes markup, so a name a"b<c is
				    // written as ab&lt;c and cannot end the attribute early.
				    Util.AddString( sb, Name );
				    sb.Append("\" fdt:descriptor=\"");
				    Util.AddString( sb, Description);
				    sb.Append("\" >");
				    // All child groups are written before all leaf variables, whatever order they
				    // were added in.
				    foreach(XMLDocumentationVariables vars in DocumentVariables)
					    sb.Append( vars.XML );
				    foreach(XMLDocumentationVariable var in DocumentVariable)
					    sb.Append( var.XML );
				    sb.Append("</DocumentVariables>");
				    return sb.ToString();
			    }
            }
        }

        /// <summary>
        /// One parsed instance of the template documentation content.
        /// </summary>
        public class XMLDocumentationVariable
        {
            private String mName = "";
            private String mDescription = "";
            private String mDisplayValue = "";
            private String mMinimumValue = "";
            private String mMaximumValue  = "";
            
            /// <summary>
            /// Get parsed content (is used to write out documentation).
            /// </summary>
            public String Name
            {
                get { return mName;  }
                set { mName = value; }
            }

            public String Description
            {
                get { return mDescription; }
                set { mDescription = value; }
            }

            public String DisplayValue
            {
                get { return mDisplayValue; }
                set { mDisplayValue = value; }
            }

            public String MinimumValue
            {
                get { return mMinimumValue; }
                set { mMinimumValue = value; }
            }

            public String MaximumValue
            {
                get { return mMaximumValue; }
                set { mMaximumValue = value; }
            }

            public String XML
            {
                get
			    {
				    StringBuilder sb = new StringBuilder();
				    sb.Append("<DocumentVariable fdt:name=\"");
				    Util.AddString( sb, Name );
				    sb.Append("\" fdt:descriptor=\"");
				    Util.AddString( sb, Description );
				    sb.Append("\" fdt:display=\"");
				    Util.AddString( sb, DisplayValue);
				    sb.Append("\" >");

				    // The bounds always form a single range, and an empty Minimum or Maximum value
				    // gives a number attribute with empty text. The padding spaces inside these
				    // literals end up in the output as whitespace between elements.
				    sb.Append(" <fdt:Ranges>");
				    sb.Append("     <fdt:Range>");
				    sb.Append("         <fdt:LowerRange>");
				    sb.Append("             <fdt:NumberData number=\"");
				    Util.AddString(sb, MinimumValue);
				    sb.Append("\"/>");
				    sb.Append("         </fdt:LowerRange>");
				    sb.Append("         <fdt:UpperRange>");
				    sb.Append("             <fdt:NumberData number=\"");
				    Util.AddString(sb, MaximumValue);
				    sb.Append("\"/>");
				    sb.Append("         </fdt:UpperRange>");
				    sb.Append("     </fdt:Range>");
				    sb.Append(" </fdt:Ranges>");
				    sb.Append("</DocumentVariable>");
				    return sb.ToString();
			    }
            }
        }

        #region Konstruktor
        
        public XMLDocumentation(Manager manager) : base(manager)
        {
        }
        #endregion

        /// <summary>
        /// Read by DocumentHandler.Load on the first load only; each name is looked up as that name
        /// plus .xml under the Manager's schema path.
        /// </summary>
        protected override String[] Schemas
        {
            get
            {
                return new String[] {"FDTDataTypesSchema", "DTMDocumentationSchema", "DTMInformationSchema"};
            }
        }

        public override string XML 
        {
            get
            {
                // The default namespace and the fdt and dtmi prefixes declared on the root let the
                // nested fdt: attributes resolve.
                String schemaWithPath = "x-schema:DTMDocumentationSchema.xml";
                String docStyleWithPath = "DTMDocumentationStyle.xsl";
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
                sb.Append("<?xml-stylesheet type=\"text/xsl\" href=\"" + docStyleWithPath + "\"?>");
                sb.Append("<FDT xmlns=\""+ schemaWithPath + "\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" xmlns:dtmi=\"x-schema:DTMInformationSchema.xml\" title=\"FDT-Documentation\">");

                sb.Append(Util.ToXML(VersionInformation));

                sb.Append(Variables.XML);

                // The style text is appended unescaped, so it must already be well-formed markup;
                // when it is null or empty, the empty DTMSpecificXMLData element is omitted too.
                if (!String.IsNullOrEmpty(XSLStyle))
                {
                    sb.Append("<DTMStyleForCompleteDocument>");
                    sb.Append(XSLStyle);
                    sb.Append("</DTMStyleForCompleteDocument>");
                    sb.Append("<DTMSpecificXMLData/>");
                }

                sb.Append("</FDT>");

                return sb.ToString();
            }
        }

        public String XSLStyle
		{

            get { return mXSL; }
            set { mXSL = value; }
        }
    }
}
