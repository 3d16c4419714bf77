/*
 * Settings asset loaded from Resources. It can be replaced by a remote GSetting fetched from
 * UpdateConfigUrl.
 */
using UnityEngine;

namespace CalsaLio
{
[System.Serializable]
public class GSetting : ScriptableObject
{
	public readonly string HFrameVersion = "1.0.6";
	public string UpdateConfigUrl = string.Empty;
	
	public AdsUnitID admobAdId;
	public AdsUnitID unityAdId;
	public AdsUnitID startAppAdId;

	public static void LoadSetting(System.Action<GSetting> loadedCallback)
	{
		GSetting settingDefault = LoadLocal ();
		
		if(!string.IsNullOrEmpty(settingDefault.UpdateConfigUrl))
		{
			GAssetManager.LoadAsset<UnityEngine.Object>(settingDefault.UpdateConfigUrl,0,delegate(Object[] settings) {
				
				// A failed or non-GSetting result falls back to the local asset.
				if(settings != null && settings.Length > 0 && settings[0] is GSetting)
				{
					loadedCallback((settings[0] as GSetting));
				}
				else
				{
					loadedCallback(settingDefault);
				}
			});
		}
		else
		{
			loadedCallback(settingDefault);
		}
	}
	
	public static GSetting LoadLocal()
	{
		GSetting setting = Resources.Load<GSetting>(GCPlay.SettingName);
		
		// A missing asset logs an error and gives an empty in-memory instance, so callers never
		// get null.
		if(!setting)
		{
			Debug.LogError("Not Found Setting Asset");
			setting = GSetting.CreateInstance<GSetting>();
		}
		
		return setting;
	}
}
}
