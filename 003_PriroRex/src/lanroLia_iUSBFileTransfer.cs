/// <summary>
/// A program that copies a tour to a device over USB (lanroLia_iOSUSBTransfer,
/// lanroLia_AndroidUSBTransfer); lanroLia_ShareViaUSB follows its progress.
/// </summary>
public interface lanroLia_iUSBFileTransfer
{
    void sendTourViaUSB(string localTourPath, string tourName, string clientID, string bundleIdentifier);
    ProcessInfo getProcessInfo();
}
