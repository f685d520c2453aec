using UnityEngine;

public class IAPHelper{
	public static void Init(){
	}
	
	public static bool CanBuy(){
	  return true;
	}
	
	public static void Restore(){
	}
	
	public static void StartBuy(int paymentType, string productInfo){
#if UNITY_ANDROID
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			if (null != jc)
			{
				AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
				jo.Call("BuyProduct", paymentType, productInfo);
			}
		}
#endif
	}

}
