namespace DRASATOR.DlStKit.PumpWare.Lib.MenuStructur {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum enumerationsTypeSelectionReference {
        
        /// <remarks/>
        common,
        
        /// <remarks/>
        devType,
        
        /// <remarks/>
        language,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum functionParameterTypeDir {
        
        /// <remarks/>
        @in,
        
        /// <remarks/>
        @out,
    }


    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum menuItemTypeAccessChannelAccessInternalCfgInput {
        
        /// <remarks/>
        mandatory,
        
        /// <remarks/>
        optional,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum functionParameterTypeAccessChannelAccessInternalCfgInput {
        
        /// <remarks/>
        mandatory,
        
        /// <remarks/>
        optional,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public enum hartCmdTypeRW {
        
        /// <remarks/>
        read,
        
        /// <remarks/>
        write,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    public enum ItemsChoiceType {
        
        /// <remarks/>
        accessChannel,
        
        /// <remarks/>
        failureHistory,
        
        /// <remarks/>
        failureStatusValue,
        
        /// <remarks/>
        function,
        
        /// <remarks/>
        numeralParameter,
        
        /// <remarks/>
        numeralValue,
        
        /// <remarks/>
        parameterSelection,
        
        /// <remarks/>
        selectionParameter,
        
        /// <remarks/>
        selectionValue,
        
        /// <remarks/>
        singleSelectionValue,
        
        /// <remarks/>
        stringParameter,
        
        /// <remarks/>
        stringValue,
        
        /// <remarks/>
        variableSelection,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public enum languageId {
        
        /// <remarks/>
        en,
        
        /// <remarks/>
        de,
        
        /// <remarks/>
        fr,
        
        /// <remarks/>
        it,
        
        /// <remarks/>
        nl,
        
        /// <remarks/>
        cs,
        
        /// <remarks/>
        ru,
        
        /// <remarks/>
        tr,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public enum dataSetType {
        
        /// <remarks/>
        config,
        
        /// <remarks/>
        process,
        
        /// <remarks/>
        @const,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public enum functionReturnType {
        
        /// <remarks/>
        @string,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    public enum CType {
        
        /// <remarks/>
        INT8,
        
        /// <remarks/>
        INT16,
        
        /// <remarks/>
        INT32,
        
        /// <remarks/>
        UINT8,
        
        /// <remarks/>
        UINT16,
        
        /// <remarks/>
        UINT32,
        
        /// <remarks/>
        STRING,
        
        /// <remarks/>
        FLOAT,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("UINT8  ")]
        UINT81,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("UINT16  ")]
        UINT161,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("UINT32  ")]
        UINT321,
        
        /// <remarks/>
        UINT24,
        
        /// <remarks/>
        PACKEDSTRING,
        
        /// <remarks/>
        @string,
        
        /// <remarks/>
        ENUM,
    }
}
