using UnityEngine;

public class HardwareDetector : MonoBehaviour
{
    private HardwareDevice _device;
    private bool _isInitialized = false;

		void Awake()
		{
				DeterminePlatform ();
				_isInitialized = true;
		}
	
	
    void DeterminePlatform()
    {
        if (IsAndroid ()) {
            _device = GetAndroidDeviceType ();			
        }  else if (IsIOS ()) {
            _device = HardwareDevice.IOS;
            Debug.Log("IOS");
        } else {
            _device = HardwareDevice.Computer;
        }
    }
		
    public bool IsAndroid()
    {
#if !UNITY_ANDROID
		return false;
#else
        return true;
#endif
    }

    public bool IsIOS()
    {
#if !UNITY_IOS
		return false;
#else
        return true;
#endif
    }
	
    HardwareDevice GetAndroidDeviceType()
    {
        string deviceName = OuyaSDK.getDeviceHardwareName();
        if (deviceName != null) deviceName = deviceName.ToUpper();
        Debug.Log("deviceName " + deviceName);
        if (deviceName != null) {
            if (deviceName.Contains ("M.O.J.O")) {
                return HardwareDevice.MOJO;
            } else if (deviceName.Contains ("OUYA")) {
                return HardwareDevice.Ouya;
            } else if (deviceName.Contains ("FORGE")) {
                return HardwareDevice.ForgeTV;
            } else if (deviceName.Contains ("XIAOMI")) {
                return HardwareDevice.Xiaomi;
            }
        }		
        return HardwareDevice.Android;
    }

    public bool IsOuya()
    {		
        return IsAndroid() && _device != HardwareDevice.Android;
    }

    public HardwareDevice GetDevice()
    {
        return _device;
    }

    public bool IsMobile()
    {
        return IsIOS() || _device == HardwareDevice.Android; 
    }
		
    public bool IsInitialized()
    {
        return _isInitialized;
    }
		
    public bool IsTablet()
    {
        Debug.Log(SystemInfo.deviceModel);
        return SystemInfo.deviceModel.Contains("iPad");
    }
}
