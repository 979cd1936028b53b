/*
 * Describes the fault body a service sends when the requested version type is not allowed. The
 * type has no data members, so whatever the fault carries is held in ExtensionData and written
 * back unchanged. PropertyChanged is raised only through RaisePropertyChanged.
 */
namespace BradaVex.Bootstrapper.Managed.AutoUpdaterService
{

    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="RequestedVersionTypeNotAllowedFault", Namespace="http://schemas.datacontract.org/2004/07/TheBradaVexAPI.FaultContracts")]
    [global::System.SerializableAttribute()]
    public partial class RequestedVersionTypeNotAllowedFault : object, global::System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// Binary serialization skips this field; only the data contract path fills it.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            // Reading the event once into a local avoids a null call if the last handler
            // unsubscribes after the check.
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
