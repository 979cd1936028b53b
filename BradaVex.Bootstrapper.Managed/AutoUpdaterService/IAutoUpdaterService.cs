namespace BradaVex.Bootstrapper.Managed.AutoUpdaterService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="AutoUpdaterService.IAutoUpdaterService")]
    public interface IAutoUpdaterService {
        

        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoUpdaterService/GetLatestUpdate", ReplyAction="http://tempuri.org/IAutoUpdaterService/GetLatestUpdateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(BradaVex.Bootstrapper.Managed.AutoUpdaterService.IncorrectMsiPackageCodeFault), Action="http://tempuri.org/IAutoUpdaterService/GetLatestUpdateIncorrectMsiPackageCodeFaultFault", Name="IncorrectMsiPackageCodeFault", Namespace="http://schemas.datacontract.org/2004/07/TheBradaVexAPI.FaultContracts")]
        [System.ServiceModel.FaultContractAttribute(typeof(BradaVex.Bootstrapper.Managed.AutoUpdaterService.RequestedVersionTypeNotAllowedFault), Action="http://tempuri.org/IAutoUpdaterService/GetLatestUpdateRequestedVersionTypeNotAllowedFaultF" +
            "ault", Name="RequestedVersionTypeNotAllowedFault", Namespace="http://schemas.datacontract.org/2004/07/TheBradaVexAPI.FaultContracts")]
        [System.ServiceModel.FaultContractAttribute(typeof(BradaVex.Bootstrapper.Managed.AutoUpdaterService.InvalidTokenFault), Action="http://tempuri.org/IAutoUpdaterService/GetLatestUpdateInvalidTokenFaultFault", Name="InvalidTokenFault", Namespace="http://schemas.datacontract.org/2004/07/TheBradaVexAPI.FaultContracts")]
        [System.ServiceModel.FaultContractAttribute(typeof(BradaVex.Bootstrapper.Managed.AutoUpdaterService.LicenseNotFoundFault), Action="http://tempuri.org/IAutoUpdaterService/GetLatestUpdateLicenseNotFoundFaultFault", Name="LicenseNotFoundFault", Namespace="http://schemas.datacontract.org/2004/07/TheBradaVexAPI.FaultContracts")]
        [System.ServiceModel.FaultContractAttribute(typeof(BradaVex.Bootstrapper.Managed.AutoUpdaterService.IncorrectVersionTypeFault), Action="http://tempuri.org/IAutoUpdaterService/GetLatestUpdateIncorrectVersionTypeFaultFault", Name="IncorrectVersionTypeFault", Namespace="http://schemas.datacontract.org/2004/07/TheBradaVexAPI.FaultContracts")]
        BradaVex.Bootstrapper.Managed.AutoUpdaterService.UpdateInfo GetLatestUpdate(System.Guid authenticationToken, string msiPackageCode, string versionType);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAutoUpdaterService/GetLatestUpdate", ReplyAction="http://tempuri.org/IAutoUpdaterService/GetLatestUpdateResponse")]
        System.Threading.Tasks.Task<BradaVex.Bootstrapper.Managed.AutoUpdaterService.UpdateInfo> GetLatestUpdateAsync(System.Guid authenticationToken, string msiPackageCode, string versionType);
    }
}
