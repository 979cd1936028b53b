namespace BradaVex.Bootstrapper.Managed.AutoUpdaterService {
    [System.Runtime.Serialization.DataContractAttribute(Name="TWSProductVersionType", Namespace="http://schemas.datacontract.org/2004/07/Infrastructure")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum TWSProductVersionType : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Release = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        RC = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Alpha = 3,
    }

    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateVersionSeverity", Namespace="http://schemas.datacontract.org/2004/07/Infrastructure")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public enum UpdateVersionSeverity: int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Recommended = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Critical = 1,
    }
}
