// Stand-in for the OUYA SDK: its store data types, and no OUYA hardware (getDeviceHardwareName gives "").
public static class OuyaSDK
{
	public static string getDeviceHardwareName()
	{
		return "";
	}

	public class Product
	{
		public string identifier;
		public string name;
		public string description;
		public string currencyCode;
		public string developerName;
		public float localPrice;
		public float originalPrice;
		public float percentOff;
	}

	public class Receipt
	{
		public string identifier;
	}

	public class Purchasable
	{
		public string productId;
	}

	public class GamerInfo
	{
		public string username;
		public string uuid;
	}
}
