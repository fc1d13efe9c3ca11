namespace LocalizationResources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // 此类是由 StronglyTypedResourceBuilder
    // 类通过类似于 ResGen 或 Visual Studio 的工具自动生成的。
    // 若要添加或移除成员，请编辑 .ResX 文件，然后重新运行 ResGen
    // (以 /str 作为命令选项)，或重新生成 VS 项目。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LocalizationResources_DeviceConnection {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizationResources_DeviceConnection() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LocalizationResources.DeviceConnection.LocalizationResources_DeviceConnection", typeof(LocalizationResources_DeviceConnection).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Add to my local devices.
        /// </summary>
        public static string AddLocalDevice {
            get {
                return ResourceManager.GetString("AddLocalDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Applet log.
        /// </summary>
        public static string AppletLog {
            get {
                return ResourceManager.GetString("AppletLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to connect to the service?.
        /// </summary>
        public static string AreYouSureYouWantToConnectToTheService {
            get {
                return ResourceManager.GetString("AreYouSureYouWantToConnectToTheService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audio call.
        /// </summary>
        public static string AudioCall {
            get {
                return ResourceManager.GetString("AudioCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Authentication failed..
        /// </summary>
        public static string AuthenticationFailed {
            get {
                return ResourceManager.GetString("AuthenticationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available disk space.
        /// </summary>
        public static string AvailableDiskSpace {
            get {
                return ResourceManager.GetString("AvailableDiskSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available physical memory.
        /// </summary>
        public static string AvailablePhysicalMemory {
            get {
                return ResourceManager.GetString("AvailablePhysicalMemory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Baud rate.
        /// </summary>
        public static string BaudRate {
            get {
                return ResourceManager.GetString("BaudRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By IP address.
        /// </summary>
        public static string ByIPAddress {
            get {
                return ResourceManager.GetString("ByIPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to By protocol.
        /// </summary>
        public static string ByProtocol {
            get {
                return ResourceManager.GetString("ByProtocol", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to initialize the audio connection..
        /// </summary>
        public static string CannotInitializeAudioConnection {
            get {
                return ResourceManager.GetString("CannotInitializeAudioConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not open connection to the device..
        /// </summary>
        public static string CannotOpenConnectionToTheDevice {
            get {
                return ResourceManager.GetString("CannotOpenConnectionToTheDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not open connection to the device..
        /// </summary>
        public static string CannotOpenVPNConnectionToTheDevice {
            get {
                return ResourceManager.GetString("CannotOpenVPNConnectionToTheDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot set multiple IPs in virtual private network..
        /// </summary>
        public static string CannotSetMultipleIPsInVPN {
            get {
                return ResourceManager.GetString("CannotSetMultipleIPsInVPN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taking into account the MD5 hash of the certificate obtained from the runtime, the MD5 hash of the certificate present in the Tools&apos; local store, and the dates in those certificates, Control Center can tell whether the certificate obtained when connecting to the runtime (.local-device.) is fully valid..
        /// </summary>
        public static string CertificateValidation {
            get {
                return ResourceManager.GetString("CertificateValidation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change color quality.
        /// </summary>
        public static string ChangeColorQuality {
            get {
                return ResourceManager.GetString("ChangeColorQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change current monitor.
        /// </summary>
        public static string ChangeCurrentMonitor {
            get {
                return ResourceManager.GetString("ChangeCurrentMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Change current session.
        /// </summary>
        public static string ChangeCurrentSession {
            get {
                return ResourceManager.GetString("ChangeCurrentSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send Ctrl+Alt+Del.
        /// </summary>
        public static string ClickToCtrlAltDel {
            get {
                return ResourceManager.GetString("ClickToCtrlAltDel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End a process.
        /// </summary>
        public static string ClickToEndProcess {
            get {
                return ResourceManager.GetString("ClickToEndProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View display at 100%.
        /// </summary>
        public static string ClickToFullOriginal {
            get {
                return ResourceManager.GetString("ClickToFullOriginal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock the remote device&apos;s input.
        /// </summary>
        public static string ClickToLock {
            get {
                return ResourceManager.GetString("ClickToLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resize the display.
        /// </summary>
        public static string ClickToResize {
            get {
                return ResourceManager.GetString("ClickToResize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restart the remote device.
        /// </summary>
        public static string ClickToRestartTheRemoteDevice {
            get {
                return ResourceManager.GetString("ClickToRestartTheRemoteDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Save a screenshot.
        /// </summary>
        public static string ClickToSaveScreenshot {
            get {
                return ResourceManager.GetString("ClickToSaveScreenshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlock the remote device&apos;s input.
        /// </summary>
        public static string ClickToUnlock {
            get {
                return ResourceManager.GetString("ClickToUnlock", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High detail lossless compression.
        /// </summary>
        public static string ColorQuality_HighColorLossless {
            get {
                return ResourceManager.GetString("ColorQuality_HighColorLossless", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to High detail lossy compression.
        /// </summary>
        public static string ColorQuality_HighColorLossy {
            get {
                return ResourceManager.GetString("ColorQuality_HighColorLossy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Low detail lossless compression.
        /// </summary>
        public static string ColorQuality_LowColorLossless {
            get {
                return ResourceManager.GetString("ColorQuality_LowColorLossless", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Common name.
        /// </summary>
        public static string CommonName {
            get {
                return ResourceManager.GetString("CommonName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Computer name.
        /// </summary>
        public static string ComputerName {
            get {
                return ResourceManager.GetString("ComputerName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm close.
        /// </summary>
        public static string ConfirmClose {
            get {
                return ResourceManager.GetString("ConfirmClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting to remote device....
        /// </summary>
        public static string ConnectingToRemoteDevice {
            get {
                return ResourceManager.GetString("ConnectingToRemoteDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting VPN....
        /// </summary>
        public static string ConnectingVPN {
            get {
                return ResourceManager.GetString("ConnectingVPN", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection&apos;s details.
        /// </summary>
        public static string ConnectionDetails {
            get {
                return ResourceManager.GetString("ConnectionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection failed to host {0}..
        /// </summary>
        public static string ConnectionFailedToHost {
            get {
                return ResourceManager.GetString("ConnectionFailedToHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection lost..
        /// </summary>
        public static string ConnectionLost {
            get {
                return ResourceManager.GetString("ConnectionLost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection rejected by remote user..
        /// </summary>
        public static string ConnectionRejectedByRemoteUser {
            get {
                return ResourceManager.GetString("ConnectionRejectedByRemoteUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection to device failed..
        /// </summary>
        public static string ConnectionToDeviceFailed {
            get {
                return ResourceManager.GetString("ConnectionToDeviceFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Copying file....
        /// </summary>
        public static string CopyingFile {
            get {
                return ResourceManager.GetString("CopyingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not resolve hostname: {0}..
        /// </summary>
        public static string CouldNotResolveHostName {
            get {
                return ResourceManager.GetString("CouldNotResolveHostName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CPU.
        /// </summary>
        public static string CPU {
            get {
                return ResourceManager.GetString("CPU", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CPU usage.
        /// </summary>
        public static string CPUUsage {
            get {
                return ResourceManager.GetString("CPUUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create folder.
        /// </summary>
        public static string CreateFolder {
            get {
                return ResourceManager.GetString("CreateFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The current runtime version only supports the downloaded of files smaller than 2GB from the target device..
        /// </summary>
        public static string CurrentRuntimeVersionSupportsDownloadOfFilesSmallerThan2GB {
            get {
                return ResourceManager.GetString("CurrentRuntimeVersionSupportsDownloadOfFilesSmallerThan2GB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Confirm action.
        /// </summary>
        public static string CustomActionConfirmation {
            get {
                return ResourceManager.GetString("CustomActionConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data bits.
        /// </summary>
        public static string DataBits {
            get {
                return ResourceManager.GetString("DataBits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The detection operation is still in progress. Please wait..
        /// </summary>
        public static string DetectionOperationInProgress {
            get {
                return ResourceManager.GetString("DetectionOperationInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current device is in a call. Your change will be applied to the next call..
        /// </summary>
        public static string DeviceChangeWillBeAppliedToTheNextCall {
            get {
                return ResourceManager.GetString("DeviceChangeWillBeAppliedToTheNextCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device already under control..
        /// </summary>
        public static string DeviceConnectionError_AlreadyControlled {
            get {
                return ResourceManager.GetString("DeviceConnectionError_AlreadyControlled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Anonymous connection not found..
        /// </summary>
        public static string DeviceConnectionError_AnonymousNotFound {
            get {
                return ResourceManager.GetString("DeviceConnectionError_AnonymousNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device not found..
        /// </summary>
        public static string DeviceConnectionError_DeviceNotFound {
            get {
                return ResourceManager.GetString("DeviceConnectionError_DeviceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device connections exceeded..
        /// </summary>
        public static string DeviceConnectionError_DomainConnectionsExceeded {
            get {
                return ResourceManager.GetString("DeviceConnectionError_DomainConnectionsExceeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlicensed domain control..
        /// </summary>
        public static string DeviceConnectionError_DomainUnlicensed {
            get {
                return ResourceManager.GetString("DeviceConnectionError_DomainUnlicensed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your device connection has been refused..
        /// </summary>
        public static string DeviceConnectionError_GenericRefused {
            get {
                return ResourceManager.GetString("DeviceConnectionError_GenericRefused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred when retrieving user information, please try again..
        /// </summary>
        public static string DeviceConnectionError_GetUserInfoFailed {
            get {
                return ResourceManager.GetString("DeviceConnectionError_GetUserInfoFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected device runtime version does not support runtime user authorization..
        /// </summary>
        public static string DeviceConnectionError_RuntimeUserAuthorizationNotSupported {
            get {
                return ResourceManager.GetString("DeviceConnectionError_RuntimeUserAuthorizationNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection cannot be performed at this moment. Try again later. For more information, consult the Applet Log on top of the side menu..
        /// </summary>
        public static string DeviceConnectionError_TemporaryError {
            get {
                return ResourceManager.GetString("DeviceConnectionError_TemporaryError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License required for remote connection..
        /// </summary>
        public static string DeviceConnectionError_Unlicensed {
            get {
                return ResourceManager.GetString("DeviceConnectionError_Unlicensed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unlicensed or demo expired..
        /// </summary>
        public static string DeviceConnectionError_UnlicensedOrDemoExpired {
            get {
                return ResourceManager.GetString("DeviceConnectionError_UnlicensedOrDemoExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device connection failed: version mismatch..
        /// </summary>
        public static string DeviceConnectionError_VersionMismatch {
            get {
                return ResourceManager.GetString("DeviceConnectionError_VersionMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device connection failed..
        /// </summary>
        public static string DeviceConnectionFailed {
            get {
                return ResourceManager.GetString("DeviceConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device disconnected..
        /// </summary>
        public static string DeviceDisconnected {
            get {
                return ResourceManager.GetString("DeviceDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device disconnected.
        /// </summary>
        public static string DeviceDisconnectedTitle {
            get {
                return ResourceManager.GetString("DeviceDisconnectedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device name.
        /// </summary>
        public static string DeviceName {
            get {
                return ResourceManager.GetString("DeviceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device offline..
        /// </summary>
        public static string DeviceOffline {
            get {
                return ResourceManager.GetString("DeviceOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device selection.
        /// </summary>
        public static string DeviceSelection {
            get {
                return ResourceManager.GetString("DeviceSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device with same name and address already exists..
        /// </summary>
        public static string DeviceWithSameNameAndAddressAlreadyExists {
            get {
                return ResourceManager.GetString("DeviceWithSameNameAndAddressAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display.
        /// </summary>
        public static string Display {
            get {
                return ResourceManager.GetString("Display", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display info.
        /// </summary>
        public static string DisplayInfo {
            get {
                return ResourceManager.GetString("DisplayInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Don&apos;t share sensitive info.
        /// </summary>
        public static string DontShareSensitiveInfo {
            get {
                return ResourceManager.GetString("DontShareSensitiveInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to close Control Center?.
        /// </summary>
        public static string DoYouWantToCloseApplication {
            get {
                return ResourceManager.GetString("DoYouWantToCloseApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to close connection?.
        /// </summary>
        public static string DoYouWantToCloseConnection {
            get {
                return ResourceManager.GetString("DoYouWantToCloseConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to close remote VNC connection?.
        /// </summary>
        public static string DoYouWantToCloseVnc {
            get {
                return ResourceManager.GetString("DoYouWantToCloseVnc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete the selected item?.
        /// </summary>
        public static string DoYouWantToDeleteTheSelectedItem {
            get {
                return ResourceManager.GetString("DoYouWantToDeleteTheSelectedItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete the selected items?.
        /// </summary>
        public static string DoYouWantToDeleteTheSelectedItems {
            get {
                return ResourceManager.GetString("DoYouWantToDeleteTheSelectedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to end.
        /// </summary>
        public static string DoYouWantToEnd {
            get {
                return ResourceManager.GetString("DoYouWantToEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to remove this selected local device from &quot;my local devices&quot; ?.
        /// </summary>
        public static string DoYouWantToRemoveLocalDevice {
            get {
                return ResourceManager.GetString("DoYouWantToRemoveLocalDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to restart the device?.
        /// </summary>
        public static string DoYouWantToRestartDevice {
            get {
                return ResourceManager.GetString("DoYouWantToRestartDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit local device.
        /// </summary>
        public static string EditLocalDevice {
            get {
                return ResourceManager.GetString("EditLocalDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encapsulation.
        /// </summary>
        public static string Encapsulation {
            get {
                return ResourceManager.GetString("Encapsulation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data.
        /// </summary>
        public static string EncapsulationDescription_Data {
            get {
                return ResourceManager.GetString("EncapsulationDescription_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data and port configuration.
        /// </summary>
        public static string EncapsulationDescription_DataPortConfig {
            get {
                return ResourceManager.GetString("EncapsulationDescription_DataPortConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data, port configuration and control signals.
        /// </summary>
        public static string EncapsulationDescription_DataPortConfigCtrlSignals {
            get {
                return ResourceManager.GetString("EncapsulationDescription_DataPortConfigCtrlSignals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End process.
        /// </summary>
        public static string EndProcess {
            get {
                return ResourceManager.GetString("EndProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to end this process ({0})?.
        /// </summary>
        public static string EndProcessQuestion {
            get {
                return ResourceManager.GetString("EndProcessQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Entered address is not valid..
        /// </summary>
        public static string EnteredAddressIsNotValid {
            get {
                return ResourceManager.GetString("EnteredAddressIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fullscreen.
        /// </summary>
        public static string EnterFullscreen {
            get {
                return ResourceManager.GetString("EnterFullscreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter hostname or IP:.
        /// </summary>
        public static string EnterHostnameOrIP {
            get {
                return ResourceManager.GetString("EnterHostnameOrIP", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter password for device connection: {0}.
        /// </summary>
        public static string EnterPasswordForLocalConnection {
            get {
                return ResourceManager.GetString("EnterPasswordForLocalConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enter your comment here.
        /// </summary>
        public static string EnterYourCommentHere {
            get {
                return ResourceManager.GetString("EnterYourCommentHere", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred when adding local device..
        /// </summary>
        public static string ErrorAddingLocalDevice {
            get {
                return ResourceManager.GetString("ErrorAddingLocalDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while detecting devices to connect to: {0}.
        /// </summary>
        public static string ErrorDuringDetection {
            get {
                return ResourceManager.GetString("ErrorDuringDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while editing local device..
        /// </summary>
        public static string ErrorEditingLocalDevice {
            get {
                return ResourceManager.GetString("ErrorEditingLocalDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while launching service: {0}.
        /// </summary>
        public static string ErrorLaunchingService {
            get {
                return ResourceManager.GetString("ErrorLaunchingService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred at startup..
        /// </summary>
        public static string ErrorOccurredAtStartup {
            get {
                return ResourceManager.GetString("ErrorOccurredAtStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while selecting input device: {0}.
        /// </summary>
        public static string ErrorOccurredWhileSelectingInputDevice {
            get {
                return ResourceManager.GetString("ErrorOccurredWhileSelectingInputDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while selecting output device: {0}.
        /// </summary>
        public static string ErrorOccurredWhileSelectingOutputDevice {
            get {
                return ResourceManager.GetString("ErrorOccurredWhileSelectingOutputDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error occurred while taking screenshot..
        /// </summary>
        public static string ErrorTakingScreenshot {
            get {
                return ResourceManager.GetString("ErrorTakingScreenshot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Even.
        /// </summary>
        public static string Even {
            get {
                return ResourceManager.GetString("Even", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The remote process could not be started due to a restriction caused by the device&apos;s supported APIs for remote file transfer..
        /// </summary>
        public static string ExecuteRemotelyDisabled_FileTransferSecurityRestriction {
            get {
                return ResourceManager.GetString("ExecuteRemotelyDisabled_FileTransferSecurityRestriction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File already exists on destination. Choose whether to overwrite or not..
        /// </summary>
        public static string ExistingFile {
            get {
                return ResourceManager.GetString("ExistingFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Return to normal view.
        /// </summary>
        public static string ExitFullscreen {
            get {
                return ResourceManager.GetString("ExitFullscreen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate has expired, and it is not present in the local certificate trust store..
        /// </summary>
        public static string ExpiredSSLCertificate_Extended {
            get {
                return ResourceManager.GetString("ExpiredSSLCertificate_Extended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate has expired..
        /// </summary>
        public static string ExpiredSSLCertificate_Short {
            get {
                return ResourceManager.GetString("ExpiredSSLCertificate_Short", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export device logs.
        /// </summary>
        public static string ExportDeviceLogs {
            get {
                return ResourceManager.GetString("ExportDeviceLogs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Extended view.
        /// </summary>
        public static string ExtendedView {
            get {
                return ResourceManager.GetString("ExtendedView", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File already exists on destination..
        /// </summary>
        public static string FileAlreadyExistsOnDestination {
            get {
                return ResourceManager.GetString("FileAlreadyExistsOnDestination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File/Folder.
        /// </summary>
        public static string FileFolder {
            get {
                return ResourceManager.GetString("FileFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File transfer in progress..
        /// </summary>
        public static string FileTransferInProgress {
            get {
                return ResourceManager.GetString("FileTransferInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flow control.
        /// </summary>
        public static string FlowControl {
            get {
                return ResourceManager.GetString("FlowControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder already exists on destination..
        /// </summary>
        public static string FolderAlreadyExistsOnDestination {
            get {
                return ResourceManager.GetString("FolderAlreadyExistsOnDestination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}%.
        /// </summary>
        public static string FormattedPercentual {
            get {
                return ResourceManager.GetString("FormattedPercentual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}ms.
        /// </summary>
        public static string FormattedTime_ms {
            get {
                return ResourceManager.GetString("FormattedTime_ms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gateway.
        /// </summary>
        public static string Gateway {
            get {
                return ResourceManager.GetString("Gateway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generic VPN connection error..
        /// </summary>
        public static string GenericError {
            get {
                return ResourceManager.GetString("GenericError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If checked, hold the remote device input locked until the button is unchecked.
        /// </summary>
        public static string HoldRemoteControlsLock {
            get {
                return ResourceManager.GetString("HoldRemoteControlsLock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image quality.
        /// </summary>
        public static string ImageQuality {
            get {
                return ResourceManager.GetString("ImageQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Execute remotely and folder creation are not supported when downloading a file from a target device..
        /// </summary>
        public static string Information_FileTransferSecurityRestriction {
            get {
                return ResourceManager.GetString("Information_FileTransferSecurityRestriction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to List of a device&apos;s processes is not supported..
        /// </summary>
        public static string Information_ProcessesSecurityRestriction {
            get {
                return ResourceManager.GetString("Information_ProcessesSecurityRestriction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert the folder name.
        /// </summary>
        public static string InsertTheFolderName {
            get {
                return ResourceManager.GetString("InsertTheFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert the new name.
        /// </summary>
        public static string InsertTheNewName {
            get {
                return ResourceManager.GetString("InsertTheNewName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check the computer titled {0} and confirm the installation. If your computer does not show any message try restarting it..
        /// </summary>
        public static string InstallUSBMessage {
            get {
                return ResourceManager.GetString("InstallUSBMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install USB passthrough.
        /// </summary>
        public static string InstallUSBPassthrough {
            get {
                return ResourceManager.GetString("InstallUSBPassthrough", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interactive access tools.
        /// </summary>
        public static string InteractiveAccessTools {
            get {
                return ResourceManager.GetString("InteractiveAccessTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate returned from the runtime could not be validated and is not present in the local certificate trust store..
        /// </summary>
        public static string InvalidSSLCertificate_Extended {
            get {
                return ResourceManager.GetString("InvalidSSLCertificate_Extended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate could not be validated..
        /// </summary>
        public static string InvalidSSLCertificate_Short {
            get {
                return ResourceManager.GetString("InvalidSSLCertificate_Short", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP Address.
        /// </summary>
        public static string IPAddress {
            get {
                return ResourceManager.GetString("IPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP configuration.
        /// </summary>
        public static string IPConfiguration {
            get {
                return ResourceManager.GetString("IPConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP may have been assigned automatically (RFC 1918 - Address Allocation for Private Internets)..
        /// </summary>
        public static string IPMayHaveBeenAssignedAutomatically {
            get {
                return ResourceManager.GetString("IPMayHaveBeenAssignedAutomatically", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Jitter.
        /// </summary>
        public static string Jitter {
            get {
                return ResourceManager.GetString("Jitter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Latency.
        /// </summary>
        public static string Latency {
            get {
                return ResourceManager.GetString("Latency", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB passthrough is not supported on the updated runtime version..
        /// </summary>
        public static string LatestVersionOfUSBFeatureNotSupported {
            get {
                return ResourceManager.GetString("LatestVersionOfUSBFeatureNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Launch....
        /// </summary>
        public static string Launch {
            get {
                return ResourceManager.GetString("Launch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Launching service on remote node.
        /// </summary>
        public static string LaunchingSubdeviceService {
            get {
                return ResourceManager.GetString("LaunchingSubdeviceService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local.
        /// </summary>
        public static string Local {
            get {
                return ResourceManager.GetString("Local", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection attempts failed before establishing a valid connection with the device..
        /// </summary>
        public static string LocalConnectionFailed_ConnectionDropped {
            get {
                return ResourceManager.GetString("LocalConnectionFailed_ConnectionDropped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while connecting to the device..
        /// </summary>
        public static string LocalConnectionFailed_ConnectionTimedOut {
            get {
                return ResourceManager.GetString("LocalConnectionFailed_ConnectionTimedOut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to log in using the provided password..
        /// </summary>
        public static string LocalConnectionFailed_LoginFailed {
            get {
                return ResourceManager.GetString("LocalConnectionFailed_LoginFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The control center and the device do not implement the same protocol version..
        /// </summary>
        public static string LocalConnectionFailed_ProtocolVersionMismatch {
            get {
                return ResourceManager.GetString("LocalConnectionFailed_ProtocolVersionMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A number of maximum attempts exceeded before the password was entered..
        /// </summary>
        public static string LocalConnectionFailed_TooManyAttempts {
            get {
                return ResourceManager.GetString("LocalConnectionFailed_TooManyAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Establishing client tunnel....
        /// </summary>
        public static string LocalConnectionInfo {
            get {
                return ResourceManager.GetString("LocalConnectionInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local Connection to Device.
        /// </summary>
        public static string LocalConnectionToDevice {
            get {
                return ResourceManager.GetString("LocalConnectionToDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local explorer.
        /// </summary>
        public static string LocalExplorer {
            get {
                return ResourceManager.GetString("LocalExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local file system.
        /// </summary>
        public static string LocalFileSystem {
            get {
                return ResourceManager.GetString("LocalFileSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local network.
        /// </summary>
        public static string LocalNetwork {
            get {
                return ResourceManager.GetString("LocalNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection was unexpectedly reset..
        /// </summary>
        public static string LocalVPNConnectionFailed_ConnectionReset {
            get {
                return ResourceManager.GetString("LocalVPNConnectionFailed_ConnectionReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The remote certificate was found to be invalid, but the device is not registered in this Control Center installation..
        /// </summary>
        public static string LocalVPNConnectionFailed_UntrustedServerCertificate {
            get {
                return ResourceManager.GetString("LocalVPNConnectionFailed_UntrustedServerCertificate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local connection to device.
        /// </summary>
        public static string LocalVPNToDevice {
            get {
                return ResourceManager.GetString("LocalVPNToDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lock remote controls.
        /// </summary>
        public static string LockInput {
            get {
                return ResourceManager.GetString("LockInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log out and Close.
        /// </summary>
        public static string LogOutAndClose {
            get {
                return ResourceManager.GetString("LogOutAndClose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MAC Address.
        /// </summary>
        public static string MACAddress {
            get {
                return ResourceManager.GetString("MACAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Local Devices.
        /// </summary>
        public static string ManageLocalDevices {
            get {
                return ResourceManager.GetString("ManageLocalDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &quot;MARK&quot; signaling rate or marking state.
        /// </summary>
        public static string Mark {
            get {
                return ResourceManager.GetString("Mark", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mask.
        /// </summary>
        public static string Mask {
            get {
                return ResourceManager.GetString("Mask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Memory usage.
        /// </summary>
        public static string MemoryUsage {
            get {
                return ResourceManager.GetString("MemoryUsage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A newer version of the USB Passthrough module for your device is available. Do you want to upgrade it?.
        /// </summary>
        public static string NewVersionOfUSBPassthroughAvailable {
            get {
                return ResourceManager.GetString("NewVersionOfUSBPassthroughAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Next monitor.
        /// </summary>
        public static string NextMonitor {
            get {
                return ResourceManager.GetString("NextMonitor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No capabilities enabled..
        /// </summary>
        public static string NoCapabilities {
            get {
                return ResourceManager.GetString("NoCapabilities", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No services registered..
        /// </summary>
        public static string NoServicesRegistered {
            get {
                return ResourceManager.GetString("NoServicesRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No subdevices registered..
        /// </summary>
        public static string NoSubdevicesRegistered {
            get {
                return ResourceManager.GetString("NoSubdevicesRegistered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No surface (display) detected on the remote device..
        /// </summary>
        public static string NoSurfaceDetected {
            get {
                return ResourceManager.GetString("NoSurfaceDetected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Odd.
        /// </summary>
        public static string Odd {
            get {
                return ResourceManager.GetString("Odd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open folder.
        /// </summary>
        public static string OpenFolder {
            get {
                return ResourceManager.GetString("OpenFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Open my Log folder.
        /// </summary>
        public static string OpenLogFolder {
            get {
                return ResourceManager.GetString("OpenLogFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Operating system.
        /// </summary>
        public static string OperatingSystem {
            get {
                return ResourceManager.GetString("OperatingSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Packet drop.
        /// </summary>
        public static string PacketDrop {
            get {
                return ResourceManager.GetString("PacketDrop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Parity.
        /// </summary>
        public static string Parity {
            get {
                return ResourceManager.GetString("Parity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please enter a comment.
        /// </summary>
        public static string PleaseEnterAComment {
            get {
                return ResourceManager.GetString("PleaseEnterAComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Portable Network Graphics Image.
        /// </summary>
        public static string PNGImage {
            get {
                return ResourceManager.GetString("PNGImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A problem on the remote device prevented the execution of the requested service..
        /// </summary>
        public static string ProblemPreventedExecutionOfService {
            get {
                return ResourceManager.GetString("ProblemPreventedExecutionOfService", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process ID.
        /// </summary>
        public static string ProcessID {
            get {
                return ResourceManager.GetString("ProcessID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Process name.
        /// </summary>
        public static string ProcessName {
            get {
                return ResourceManager.GetString("ProcessName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Public IPs.
        /// </summary>
        public static string PublicIPs {
            get {
                return ResourceManager.GetString("PublicIPs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receiver did not answer..
        /// </summary>
        public static string ReceiverDidNotAnswer {
            get {
                return ResourceManager.GetString("ReceiverDidNotAnswer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reconnection attempt failed..
        /// </summary>
        public static string ReconnectionAttemptFailed {
            get {
                return ResourceManager.GetString("ReconnectionAttemptFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remember password.
        /// </summary>
        public static string RememberPassword {
            get {
                return ResourceManager.GetString("RememberPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote connection to: {0}.
        /// </summary>
        public static string Remote {
            get {
                return ResourceManager.GetString("Remote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote desktop.
        /// </summary>
        public static string RemoteDesktop {
            get {
                return ResourceManager.GetString("RemoteDesktop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The remote device is starting a session. If it does not resume after a few moments, attempt to connect to the device again in order to see this session..
        /// </summary>
        public static string RemoteDesktop_WarningLoadingRDPSession {
            get {
                return ResourceManager.GetString("RemoteDesktop_WarningLoadingRDPSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote file system.
        /// </summary>
        public static string RemoteFileSystem {
            get {
                return ResourceManager.GetString("RemoteFileSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote network.
        /// </summary>
        public static string RemoteNetwork {
            get {
                return ResourceManager.GetString("RemoteNetwork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove AR objects.
        /// </summary>
        public static string RemoveARObjects {
            get {
                return ResourceManager.GetString("RemoveARObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove local device.
        /// </summary>
        public static string RemoveLocalDevice {
            get {
                return ResourceManager.GetString("RemoveLocalDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The requested service could not be found on the remote device..
        /// </summary>
        public static string RequestedServiceNotFound {
            get {
                return ResourceManager.GetString("RequestedServiceNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RTT.
        /// </summary>
        public static string RoundTripTime {
            get {
                return ResourceManager.GetString("RoundTripTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Routing rules.
        /// </summary>
        public static string RoutingRules {
            get {
                return ResourceManager.GetString("RoutingRules", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taking into account the MD5 hash of the certificate obtained from the runtime, the MD5 hash of the certificate present in the Tools&apos; local store, and the dates in those certificates, Control Center can tell that the certificate obtained while connecting to the runtime has a different thumbprint..
        /// </summary>
        public static string RuntimeCertificateChanged {
            get {
                return ResourceManager.GetString("RuntimeCertificateChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taking into account the MD5 hash of the certificate obtained from the runtime, the MD5 hash of the certificate present in the Tools&apos; local store, and the dates in those certificates, Control Center can tell that the certificate obtained while connecting to the runtime has a different thumbprint and is expired (meaning this certificate is no longer valid)..
        /// </summary>
        public static string RuntimeCertificateChangedAndExpired {
            get {
                return ResourceManager.GetString("RuntimeCertificateChangedAndExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taking into account the MD5 hash of the certificate obtained from the runtime, the MD5 hash of the certificate present in the Tools&apos; local store, and the dates in those certificates, Control Center can tell that the certificate obtained while connecting to the runtime is expired..
        /// </summary>
        public static string RuntimeCertificateExpired {
            get {
                return ResourceManager.GetString("RuntimeCertificateExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Taking into account the MD5 hash of the certificate obtained from the runtime, and the MD5 hash of the certificate present in the Tools&apos; local store, Control Center could not find a match for the certificate obtained while connecting to the runtime..
        /// </summary>
        public static string RuntimeCertificateNotFoundInLocalStore {
            get {
                return ResourceManager.GetString("RuntimeCertificateNotFoundInLocalStore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The runtime certificate is trusted and valid..
        /// </summary>
        public static string RuntimeCertificateTrustedAndValid {
            get {
                return ResourceManager.GetString("RuntimeCertificateTrustedAndValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote device does not support multiple IP addresses..
        /// </summary>
        public static string RuntimeDoesntSupportMultipleIPs {
            get {
                return ResourceManager.GetString("RuntimeDoesntSupportMultipleIPs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select input and output devices.
        /// </summary>
        public static string SelectInputOutputDevices {
            get {
                return ResourceManager.GetString("SelectInputOutputDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File transfer aborted..
        /// </summary>
        public static string SendFileResult_Aborted {
            get {
                return ResourceManager.GetString("SendFileResult_Aborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access the requested directory..
        /// </summary>
        public static string SendFileResult_CannotAccessDirectory {
            get {
                return ResourceManager.GetString("SendFileResult_CannotAccessDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot access the requested directory. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotAccessDirectoryForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotAccessDirectoryForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create directory..
        /// </summary>
        public static string SendFileResult_CannotCreateDirectory {
            get {
                return ResourceManager.GetString("SendFileResult_CannotCreateDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create directory. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotCreateDirectoryForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotCreateDirectoryForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the requested directory..
        /// </summary>
        public static string SendFileResult_CannotDeleteDirectory {
            get {
                return ResourceManager.GetString("SendFileResult_CannotDeleteDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the requested directory. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotDeleteDirectoryForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotDeleteDirectoryForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete file. Please check for existing paths and file names..
        /// </summary>
        public static string SendFileResult_CannotDeleteFile {
            get {
                return ResourceManager.GetString("SendFileResult_CannotDeleteFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete file. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotDeleteFileForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotDeleteFileForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot overwrite file..
        /// </summary>
        public static string SendFileResult_CannotOverwrite {
            get {
                return ResourceManager.GetString("SendFileResult_CannotOverwrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot overwrite file. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotOverwriteForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotOverwriteForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot read file..
        /// </summary>
        public static string SendFileResult_CannotReadFile {
            get {
                return ResourceManager.GetString("SendFileResult_CannotReadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot read file. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotReadFileForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotReadFileForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot rename file..
        /// </summary>
        public static string SendFileResult_CannotRename {
            get {
                return ResourceManager.GetString("SendFileResult_CannotRename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot rename file. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotRenameForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotRenameForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot write file..
        /// </summary>
        public static string SendFileResult_CannotWrite {
            get {
                return ResourceManager.GetString("SendFileResult_CannotWrite", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot write file. Unauthorized access..
        /// </summary>
        public static string SendFileResult_CannotWriteForUnauthorizedAccess {
            get {
                return ResourceManager.GetString("SendFileResult_CannotWriteForUnauthorizedAccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File transfer completed..
        /// </summary>
        public static string SendFileResult_Completed {
            get {
                return ResourceManager.GetString("SendFileResult_Completed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating folder....
        /// </summary>
        public static string SendFileResult_CreatingFolder {
            get {
                return ResourceManager.GetString("SendFileResult_CreatingFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File deleted..
        /// </summary>
        public static string SendFileResult_DeletedFile {
            get {
                return ResourceManager.GetString("SendFileResult_DeletedFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder deleted..
        /// </summary>
        public static string SendFileResult_DeletedFolder {
            get {
                return ResourceManager.GetString("SendFileResult_DeletedFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A directory with the requested name already exists on the destination..
        /// </summary>
        public static string SendFileResult_DirectoryAlreadyExists {
            get {
                return ResourceManager.GetString("SendFileResult_DirectoryAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The provided directory does not exist on the source device..
        /// </summary>
        public static string SendFileResult_DirectoryDoesNotExist {
            get {
                return ResourceManager.GetString("SendFileResult_DirectoryDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Transferring....
        /// </summary>
        public static string SendFileResult_Transferring {
            get {
                return ResourceManager.GetString("SendFileResult_Transferring", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial.
        /// </summary>
        public static string Serial {
            get {
                return ResourceManager.GetString("Serial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial configuration problem..
        /// </summary>
        public static string SerialConfigProblem {
            get {
                return ResourceManager.GetString("SerialConfigProblem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial connection configuration.
        /// </summary>
        public static string SerialLineConfiguration {
            get {
                return ResourceManager.GetString("SerialLineConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial passthrough module is not installed on the remote device..
        /// </summary>
        public static string SerialPassthroughModuleNotInstalledOnRuntime {
            get {
                return ResourceManager.GetString("SerialPassthroughModuleNotInstalledOnRuntime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Serial passthrough module not installed in tools..
        /// </summary>
        public static string SerialPassthroughModuleNotInstalledOnTools {
            get {
                return ResourceManager.GetString("SerialPassthroughModuleNotInstalledOnTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connected..
        /// </summary>
        public static string SerialStatus_Connected {
            get {
                return ResourceManager.GetString("SerialStatus_Connected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting....
        /// </summary>
        public static string SerialStatus_Connecting {
            get {
                return ResourceManager.GetString("SerialStatus_Connecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to connect local port..
        /// </summary>
        public static string SerialStatus_ConnectLocalPortFailed {
            get {
                return ResourceManager.GetString("SerialStatus_ConnectLocalPortFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to connect remote port..
        /// </summary>
        public static string SerialStatus_ConnectRemotePortFailed {
            get {
                return ResourceManager.GetString("SerialStatus_ConnectRemotePortFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disconnecting....
        /// </summary>
        public static string SerialStatus_Disconnecting {
            get {
                return ResourceManager.GetString("SerialStatus_Disconnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hub4Com not found..
        /// </summary>
        public static string SerialStatus_Hub4ComNotFound {
            get {
                return ResourceManager.GetString("SerialStatus_Hub4ComNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Local port already in use..
        /// </summary>
        public static string SerialStatus_LocalPortAlreadyInUse {
            get {
                return ResourceManager.GetString("SerialStatus_LocalPortAlreadyInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No error..
        /// </summary>
        public static string SerialStatus_NoError {
            get {
                return ResourceManager.GetString("SerialStatus_NoError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remote port already in use..
        /// </summary>
        public static string SerialStatus_RemotePortAlreadyInUse {
            get {
                return ResourceManager.GetString("SerialStatus_RemotePortAlreadyInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unauthorized..
        /// </summary>
        public static string SerialStatus_Unauthorized {
            get {
                return ResourceManager.GetString("SerialStatus_Unauthorized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error..
        /// </summary>
        public static string SerialStatus_UnknownError {
            get {
                return ResourceManager.GetString("SerialStatus_UnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service name.
        /// </summary>
        public static string ServiceName {
            get {
                return ResourceManager.GetString("ServiceName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Services.
        /// </summary>
        public static string Services {
            get {
                return ResourceManager.GetString("Services", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Service type not recognized..
        /// </summary>
        public static string ServiceTypeNotRecognized {
            get {
                return ResourceManager.GetString("ServiceTypeNotRecognized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/Hide chat.
        /// </summary>
        public static string ShowHideChat {
            get {
                return ResourceManager.GetString("ShowHideChat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Space.
        /// </summary>
        public static string Space {
            get {
                return ResourceManager.GetString("Space", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SSL connection error..
        /// </summary>
        public static string SSLConnectionError {
            get {
                return ResourceManager.GetString("SSLConnectionError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate returned from the runtime could not be validated..
        /// </summary>
        public static string SSLConnectionGenericError_Extended {
            get {
                return ResourceManager.GetString("SSLConnectionGenericError_Extended", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate could not be validated..
        /// </summary>
        public static string SSLConnectionGenericError_Short {
            get {
                return ResourceManager.GetString("SSLConnectionGenericError_Short", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start audio call.
        /// </summary>
        public static string StartAudioCall {
            get {
                return ResourceManager.GetString("StartAudioCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop audio call.
        /// </summary>
        public static string StopAudioCall {
            get {
                return ResourceManager.GetString("StopAudioCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop bits.
        /// </summary>
        public static string StopBits {
            get {
                return ResourceManager.GetString("StopBits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subdevice.
        /// </summary>
        public static string Subdevice {
            get {
                return ResourceManager.GetString("Subdevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subnets.
        /// </summary>
        public static string Subnets {
            get {
                return ResourceManager.GetString("Subnets", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Target device.
        /// </summary>
        public static string TargetDevice {
            get {
                return ResourceManager.GetString("TargetDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file has been downloaded..
        /// </summary>
        public static string TheFileHasBeenDownloaded {
            get {
                return ResourceManager.GetString("TheFileHasBeenDownloaded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MD5 hash.
        /// </summary>
        public static string Thumbprint {
            get {
                return ResourceManager.GetString("Thumbprint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toggle chat.
        /// </summary>
        public static string ToggleChat {
            get {
                return ResourceManager.GetString("ToggleChat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total disk space.
        /// </summary>
        public static string TotalDiskSpace {
            get {
                return ResourceManager.GetString("TotalDiskSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total physical memory.
        /// </summary>
        public static string TotalPhysicalMemory {
            get {
                return ResourceManager.GetString("TotalPhysicalMemory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to detect input devices..
        /// </summary>
        public static string UnableToDetectInputDevices {
            get {
                return ResourceManager.GetString("UnableToDetectInputDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to detect output devices..
        /// </summary>
        public static string UnableToDetectOutputDevices {
            get {
                return ResourceManager.GetString("UnableToDetectOutputDevices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to toggle audio call..
        /// </summary>
        public static string UnableToToggleAudioCall {
            get {
                return ResourceManager.GetString("UnableToToggleAudioCall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to uninstall USB passthrough module. Please update components to use this feature..
        /// </summary>
        public static string UninstallUSBError {
            get {
                return ResourceManager.GetString("UninstallUSBError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upon installing the USB Passthrough module, a special network adapter will be installed on this computer. Please make sure you have administrator privileges and internet connection..
        /// </summary>
        public static string UninstallUSBMessage {
            get {
                return ResourceManager.GetString("UninstallUSBMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uninstall USB passthrough.
        /// </summary>
        public static string UninstallUSBPassthrough {
            get {
                return ResourceManager.GetString("UninstallUSBPassthrough", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unreachable IPs.
        /// </summary>
        public static string UnreachableIPs {
            get {
                return ResourceManager.GetString("UnreachableIPs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update.
        /// </summary>
        public static string Update_Uppercase {
            get {
                return ResourceManager.GetString("Update_Uppercase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please ensure the target device has version 14.2 or newer of the runtime, and version 14.2 of tools for your system..
        /// </summary>
        public static string UpdatesRequiredToInstallUSB {
            get {
                return ResourceManager.GetString("UpdatesRequiredToInstallUSB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB.
        /// </summary>
        public static string USB {
            get {
                return ResourceManager.GetString("USB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Passthrough module already installed..
        /// </summary>
        public static string USBAlreadyInstalled {
            get {
                return ResourceManager.GetString("USBAlreadyInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB device with same name already exists..
        /// </summary>
        public static string USBConnectDeviceWithSameNameError {
            get {
                return ResourceManager.GetString("USBConnectDeviceWithSameNameError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Passthrough module could not be installed..
        /// </summary>
        public static string USBConnectError {
            get {
                return ResourceManager.GetString("USBConnectError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The connection could not be established because the maximum number of USB devices already exists..
        /// </summary>
        public static string USBConnectMaxLimitError {
            get {
                return ResourceManager.GetString("USBConnectMaxLimitError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to It was not possible to confirm installation at the remote device. Please ensure the target device has version 14.2 or newer of the runtime, and version 14.2 of tools for your system..
        /// </summary>
        public static string USBInstallationError {
            get {
                return ResourceManager.GetString("USBInstallationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Passthrough module not installed..
        /// </summary>
        public static string USBNotInstalled {
            get {
                return ResourceManager.GetString("USBNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Passthrough module already installed..
        /// </summary>
        public static string USBPassthroughModuleAlreadyInstalled {
            get {
                return ResourceManager.GetString("USBPassthroughModuleAlreadyInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Passthrough module not installed..
        /// </summary>
        public static string USBPassthroughModuleNotInstalled {
            get {
                return ResourceManager.GetString("USBPassthroughModuleNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB passthrough is not supported on the selected device image..
        /// </summary>
        public static string USBPassthroughModuleNotSupportedOnDevice {
            get {
                return ResourceManager.GetString("USBPassthroughModuleNotSupportedOnDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB passthrough is not installed at remote device..
        /// </summary>
        public static string USBPassthroughNotInstalledOnRuntime {
            get {
                return ResourceManager.GetString("USBPassthroughNotInstalledOnRuntime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mounted.
        /// </summary>
        public static string USBStatus_Mounted {
            get {
                return ResourceManager.GetString("USBStatus_Mounted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mounting....
        /// </summary>
        public static string USBStatus_Mounting_Ellipsis {
            get {
                return ResourceManager.GetString("USBStatus_Mounting_Ellipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unmounted.
        /// </summary>
        public static string USBStatus_Unmounted {
            get {
                return ResourceManager.GetString("USBStatus_Unmounted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unmounting....
        /// </summary>
        public static string USBStatus_Unmounting_Ellipsis {
            get {
                return ResourceManager.GetString("USBStatus_Unmounting_Ellipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mount.
        /// </summary>
        public static string USBStatusLink_Mount {
            get {
                return ResourceManager.GetString("USBStatusLink_Mount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unmount.
        /// </summary>
        public static string USBStatusLink_Unmount {
            get {
                return ResourceManager.GetString("USBStatusLink_Unmount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Application Specific.
        /// </summary>
        public static string USBType_ApplicationSpecific {
            get {
                return ResourceManager.GetString("USBType_ApplicationSpecific", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Audio.
        /// </summary>
        public static string USBType_Audio {
            get {
                return ResourceManager.GetString("USBType_Audio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Audio Video Device.
        /// </summary>
        public static string USBType_AudioVideoDevice {
            get {
                return ResourceManager.GetString("USBType_AudioVideoDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Billboard Device.
        /// </summary>
        public static string USBType_BillboardDevice {
            get {
                return ResourceManager.GetString("USBType_BillboardDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB CDC Data.
        /// </summary>
        public static string USBType_CDCData {
            get {
                return ResourceManager.GetString("USBType_CDCData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Communications and CDC Control.
        /// </summary>
        public static string USBType_CommunicationsAndCDCControl {
            get {
                return ResourceManager.GetString("USBType_CommunicationsAndCDCControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Content Security.
        /// </summary>
        public static string USBType_ContentSecurity {
            get {
                return ResourceManager.GetString("USBType_ContentSecurity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Device.
        /// </summary>
        public static string USBType_Device {
            get {
                return ResourceManager.GetString("USBType_Device", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Diagnostic Device.
        /// </summary>
        public static string USBType_DiagnosticDevice {
            get {
                return ResourceManager.GetString("USBType_DiagnosticDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB HID.
        /// </summary>
        public static string USBType_HID {
            get {
                return ResourceManager.GetString("USBType_HID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Hub.
        /// </summary>
        public static string USBType_Hub {
            get {
                return ResourceManager.GetString("USBType_Hub", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Image.
        /// </summary>
        public static string USBType_Image {
            get {
                return ResourceManager.GetString("USBType_Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Mass Storage.
        /// </summary>
        public static string USBType_MassStorage {
            get {
                return ResourceManager.GetString("USBType_MassStorage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Miscellaneous.
        /// </summary>
        public static string USBType_Miscellaneous {
            get {
                return ResourceManager.GetString("USBType_Miscellaneous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Personal Healthcare.
        /// </summary>
        public static string USBType_PersonalHealthcare {
            get {
                return ResourceManager.GetString("USBType_PersonalHealthcare", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Physical.
        /// </summary>
        public static string USBType_Physical {
            get {
                return ResourceManager.GetString("USBType_Physical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Printer.
        /// </summary>
        public static string USBType_Printer {
            get {
                return ResourceManager.GetString("USBType_Printer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Smart Card.
        /// </summary>
        public static string USBType_SmartCard {
            get {
                return ResourceManager.GetString("USBType_SmartCard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Unknown device.
        /// </summary>
        public static string USBType_UnknownDevice {
            get {
                return ResourceManager.GetString("USBType_UnknownDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Type-C Bridge.
        /// </summary>
        public static string USBType_USBTypeCBridge {
            get {
                return ResourceManager.GetString("USBType_USBTypeCBridge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Vendor Specific.
        /// </summary>
        public static string USBType_VendorSpecific {
            get {
                return ResourceManager.GetString("USBType_VendorSpecific", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Video.
        /// </summary>
        public static string USBType_Video {
            get {
                return ResourceManager.GetString("USBType_Video", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to USB Wireless Controller.
        /// </summary>
        public static string USBType_WirelessController {
            get {
                return ResourceManager.GetString("USBType_WirelessController", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User credential changed..
        /// </summary>
        public static string UserCredentialChanged {
            get {
                return ResourceManager.GetString("UserCredentialChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User permissions changed..
        /// </summary>
        public static string UserPermissionsChanged {
            get {
                return ResourceManager.GetString("UserPermissionsChanged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid from.
        /// </summary>
        public static string ValidFrom {
            get {
                return ResourceManager.GetString("ValidFrom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Valid to.
        /// </summary>
        public static string ValidTo {
            get {
                return ResourceManager.GetString("ValidTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The Tools Control Center service is unreachable, or still initializing. Please try again later..
        /// </summary>
        public static string VPNConnectionError_ControlCenterServiceUnreachable {
            get {
                return ResourceManager.GetString("VPNConnectionError_ControlCenterServiceUnreachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generic VPN error..
        /// </summary>
        public static string VPNConnectionError_GenericError {
            get {
                return ResourceManager.GetString("VPNConnectionError_GenericError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This device does not support multiple IP addresses..
        /// </summary>
        public static string VPNConnectionError_SetUEAIPError {
            get {
                return ResourceManager.GetString("VPNConnectionError_SetUEAIPError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while launching Tools Virtual Private Network. This may be a security issue caused by a recent Tools update. You may need to manually uninstall, and then re-install the Tools Virtual Private Network service..
        /// </summary>
        public static string VPNConnectionError_UeaNotInstalled {
            get {
                return ResourceManager.GetString("VPNConnectionError_UeaNotInstalled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Private Network connection failed..
        /// </summary>
        public static string VPNConnectionFailed {
            get {
                return ResourceManager.GetString("VPNConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Private Network connection failed.
        /// </summary>
        public static string VPNConnectionFailedTitle {
            get {
                return ResourceManager.GetString("VPNConnectionFailedTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual Private Network traffic data flow.
        /// </summary>
        public static string VPNDataFlow {
            get {
                return ResourceManager.GetString("VPNDataFlow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reachable IPs.
        /// </summary>
        public static string VPNReachableIPs {
            get {
                return ResourceManager.GetString("VPNReachableIPs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Throughput.
        /// </summary>
        public static string VPNThroughput {
            get {
                return ResourceManager.GetString("VPNThroughput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Receive.
        /// </summary>
        public static string VPNThroughput_Receive {
            get {
                return ResourceManager.GetString("VPNThroughput_Receive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send.
        /// </summary>
        public static string VPNThroughput_Send {
            get {
                return ResourceManager.GetString("VPNThroughput_Send", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Traffic details.
        /// </summary>
        public static string VPNTrafficDetails {
            get {
                return ResourceManager.GetString("VPNTrafficDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting for user authorization....
        /// </summary>
        public static string WaitingForUserAuthorization {
            get {
                return ResourceManager.GetString("WaitingForUserAuthorization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Waiting user authentication....
        /// </summary>
        public static string WaitingUserAuthentication {
            get {
                return ResourceManager.GetString("WaitingUserAuthentication", resourceCulture);
            }
        }
    }
}
