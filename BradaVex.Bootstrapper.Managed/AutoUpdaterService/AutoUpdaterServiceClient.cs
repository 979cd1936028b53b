namespace BradaVex.Bootstrapper.Managed.AutoUpdaterService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class AutoUpdaterServiceClient : System.ServiceModel.ClientBase<BradaVex.Bootstrapper.Managed.AutoUpdaterService.IAutoUpdaterService>, BradaVex.Bootstrapper.Managed.AutoUpdaterService.IAutoUpdaterService {
        
        public AutoUpdaterServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public BradaVex.Bootstrapper.Managed.AutoUpdaterService.UpdateInfo GetLatestUpdate(System.Guid authenticationToken, string msiPackageCode, string versionType) {
            return base.Channel.GetLatestUpdate(authenticationToken, msiPackageCode, versionType);
        }
        
        public System.Threading.Tasks.Task<BradaVex.Bootstrapper.Managed.AutoUpdaterService.UpdateInfo> GetLatestUpdateAsync(System.Guid authenticationToken, string msiPackageCode, string versionType) {
            return base.Channel.GetLatestUpdateAsync(authenticationToken, msiPackageCode, versionType);
        }
    }
}
