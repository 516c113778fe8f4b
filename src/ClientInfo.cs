/*
 * Builds a newline-separated block of device and graphics details that the request code sends as
 * the client form field.
 */
using UnityEngine;

public class ClientInfo  {
    public ClientInfo()
    {

    }

    /// <summary>
    /// Fourteen values are appended in the order below, each followed by a newline, so the text
    /// also ends with a newline.
    /// </summary>
    public string getInfo() {
        string client = string.Empty;
        client = client + SystemInfo.deviceUniqueIdentifier+"\n";
        client = client + SystemInfo.deviceModel+"\n";
        client = client + SystemInfo.deviceName + "\n";
        client = client + SystemInfo.deviceType.ToString() + "\n";
        client = client + SystemInfo.systemMemorySize.ToString() +  "\n";
        client = client + SystemInfo.operatingSystem + "\n";
        client = client + SystemInfo.graphicsDeviceID + "\n";
        client = client + SystemInfo.graphicsDeviceName + "\n";
        client = client + SystemInfo.graphicsDeviceType + "\n";
        client = client + SystemInfo.graphicsDeviceVendor + "\n";
        client = client + SystemInfo.graphicsDeviceVersion + "\n";
        client = client + SystemInfo.graphicsMemorySize.ToString() + "\n";
        client = client + SystemInfo.graphicsMultiThreaded.ToString() + "\n";
        client = client + SystemInfo.supportedRenderTargetCount.ToString() + "\n";

        return client;
    }
}
