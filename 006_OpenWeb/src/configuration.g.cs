using System.Xml.Serialization;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class configuration {
    
    private configurationSystemruntimeremoting systemruntimeremotingField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("system.runtime.remoting")]
    public configurationSystemruntimeremoting systemruntimeremoting {
        get {
            return this.systemruntimeremotingField;
        }
        set {
            this.systemruntimeremotingField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class configurationSystemruntimeremoting {
    
    private configurationSystemruntimeremotingApplication applicationField;
    
    /// <remarks/>
    public configurationSystemruntimeremotingApplication application {
        get {
            return this.applicationField;
        }
        set {
            this.applicationField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class configurationSystemruntimeremotingApplication {
    
    private configurationSystemruntimeremotingApplicationService serviceField;
    
    private configurationSystemruntimeremotingApplicationChannels channelsField;
    
    private string nameField;
    
    /// <remarks/>
    public configurationSystemruntimeremotingApplicationService service {
        get {
            return this.serviceField;
        }
        set {
            this.serviceField = value;
        }
    }
    
    /// <remarks/>
    public configurationSystemruntimeremotingApplicationChannels channels {
        get {
            return this.channelsField;
        }
        set {
            this.channelsField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return this.nameField;
        }
        set {
            this.nameField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class configurationSystemruntimeremotingApplicationService {
    
    private configurationSystemruntimeremotingApplicationServiceWellknown wellknownField;
    
    /// <remarks/>
    public configurationSystemruntimeremotingApplicationServiceWellknown wellknown {
        get {
            return this.wellknownField;
        }
        set {
            this.wellknownField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class configurationSystemruntimeremotingApplicationServiceWellknown {
    
    private string typeField;
    
    private string objectUriField;
    
    private string modeField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string type {
        get {
            return this.typeField;
        }
        set {
            this.typeField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string objectUri {
        get {
            return this.objectUriField;
        }
        set {
            this.objectUriField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string mode {
        get {
            return this.modeField;
        }
        set {
            this.modeField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class configurationSystemruntimeremotingApplicationChannels {
    
    private configurationSystemruntimeremotingApplicationChannelsChannel channelField;
    
    /// <remarks/>
    public configurationSystemruntimeremotingApplicationChannelsChannel channel {
        get {
            return this.channelField;
        }
        set {
            this.channelField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
public class configurationSystemruntimeremotingApplicationChannelsChannel {
    
    private string refField;
    
    private string portNameField;
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string @ref {
        get {
            return this.refField;
        }
        set {
            this.refField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string portName {
        get {
            return this.portNameField;
        }
        set {
            this.portNameField = value;
        }
    }
}
