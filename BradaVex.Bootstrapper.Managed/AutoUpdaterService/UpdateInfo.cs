/*
 * Carries the update service's description of an available update. This covers where to fetch the
 * update file, its MD5 text and size, the package code and version number, links to the change log
 * and release notes, and two enum values for version type and severity. Every data member is
 * backed by an optional field, and its setter raises PropertyChanged only when the stored value
 * changes. Members of the incoming message that this class does not declare are kept in
 * ExtensionData and written out again on reserialization.
 */
namespace BradaVex.Bootstrapper.Managed.AutoUpdaterService
{
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="UpdateInfo", Namespace="http://schemas.datacontract.org/2004/07/TheBradaVexAPI.ViewModels")]
    [global::System.SerializableAttribute()]
    public partial class UpdateInfo : object, global::System.Runtime.Serialization.IExtensibleDataObject, global::System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// NonSerialized keeps the unmapped message members out of binary serialization. Only the
        /// data contract serializer uses them.
        /// </summary>
        [global::System.NonSerializedAttribute()]
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// OptionalField lets binary deserialization succeed when the stream lacks this field. The
        /// field then keeps its default: null for strings, 0 for UpdateFileSize and the zero value
        /// for the enums.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ChangeLogLinkField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string MsiPackageCodeField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ReleaseNoteLinkField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private TWSProductVersionType TwsProductVersionTypeField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UpdateFileLinkField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string UpdateFileMd5Field;

        /// <summary>
        /// The data contract serializer does not run a constructor, so a message without this
        /// member leaves the size at 0.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private long UpdateFileSizeField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private UpdateVersionSeverity UpdateVersionSeverityField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string VersionNumberField;

        /// <summary>
        /// Hidden from property grids by Browsable(false). The serializer assigns it during
        /// deserialization whenever the message contains undeclared members.
        /// </summary>
        [global::System.ComponentModel.BrowsableAttribute(false)]
        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ChangeLogLink {
            get {
                return this.ChangeLogLinkField;
            }
            set {
                // Strings are compared by reference, not by content. Assigning an equal string
                // held in another instance still counts as a change and raises the event.
                // Assigning the same instance, or null over null, raises nothing.
                if ((object.ReferenceEquals(this.ChangeLogLinkField, value) != true)) {
                    this.ChangeLogLinkField = value;
                    this.RaisePropertyChanged("ChangeLogLink");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string MsiPackageCode {
            get {
                return this.MsiPackageCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.MsiPackageCodeField, value) != true)) {
                    this.MsiPackageCodeField = value;
                    this.RaisePropertyChanged("MsiPackageCode");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ReleaseNoteLink {
            get {
                return this.ReleaseNoteLinkField;
            }
            set {
                if ((object.ReferenceEquals(this.ReleaseNoteLinkField, value) != true)) {
                    this.ReleaseNoteLinkField = value;
                    this.RaisePropertyChanged("ReleaseNoteLink");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public TWSProductVersionType TwsProductVersionType {
            get {
                return this.TwsProductVersionTypeField;
            }
            set {
                // Value-type members use Equals instead, so assigning the value already stored
                // raises no event.
                if ((this.TwsProductVersionTypeField.Equals(value) != true)) {
                    this.TwsProductVersionTypeField = value;
                    this.RaisePropertyChanged("TwsProductVersionType");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UpdateFileLink {
            get {
                return this.UpdateFileLinkField;
            }
            set {
                if ((object.ReferenceEquals(this.UpdateFileLinkField, value) != true)) {
                    this.UpdateFileLinkField = value;
                    this.RaisePropertyChanged("UpdateFileLink");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string UpdateFileMd5 {
            get {
                return this.UpdateFileMd5Field;
            }
            set {
                if ((object.ReferenceEquals(this.UpdateFileMd5Field, value) != true)) {
                    this.UpdateFileMd5Field = value;
                    this.RaisePropertyChanged("UpdateFileMd5");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public long UpdateFileSize {
            get {
                return this.UpdateFileSizeField;
            }
            set {
                if ((this.UpdateFileSizeField.Equals(value) != true)) {
                    this.UpdateFileSizeField = value;
                    this.RaisePropertyChanged("UpdateFileSize");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public UpdateVersionSeverity UpdateVersionSeverity {
            get {
                return this.UpdateVersionSeverityField;
            }
            set {
                if ((this.UpdateVersionSeverityField.Equals(value) != true)) {
                    this.UpdateVersionSeverityField = value;
                    this.RaisePropertyChanged("UpdateVersionSeverity");
                }
            }
        }
        
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string VersionNumber {
            get {
                return this.VersionNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.VersionNumberField, value) != true)) {
                    this.VersionNumberField = value;
                    this.RaisePropertyChanged("VersionNumber");
                }
            }
        }
        
        /// <summary>
        /// Raised by each data member setter with that member's name. For example, setting
        /// UpdateFileSize from 0 to 1024 raises it once with "UpdateFileSize", and setting 1024
        /// again raises nothing.
        /// </summary>
        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Copies the handler to a local before the null check. A subscriber that unsubscribes in
        /// between then cannot cause a null reference, and with no subscribers the call does
        /// nothing.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName) {
            global::System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
